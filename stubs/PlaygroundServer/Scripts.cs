// Stand-in for the game's backend server: the player's script requests and messages, answered plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using Playground;
using Map = MsgPack.MessagePackObjectDictionary;

namespace PlaygroundServer
{
    /// <summary>
    /// Each script request changes the player's props as it obviously implies and answers the game's
    /// envelope {success, data, response, version}; costs and rewards come from the tuning files and
    /// Data/rules.json. Not the game's economy: no balancing, few rules. Unknown requests succeed with
    /// no data. A refusal the game reads from the envelope answers success false; one it reads from
    /// the reply's result (a missing leaderboard entry, no tournament reward) answers that error.
    /// </summary>
    public class Scripts
    {
        /// <summary>The script version each reply carries; a test raises it to stand for a newer server.</summary>
        public static int Version = 1;

        private readonly Store m_store;

        public Scripts(Store store)
        {
            m_store = store;
        }

        private Map Rules { get { return m_store.Rules; } }

        private class Refused : Exception
        {
            public readonly Error Result;

            public Refused(Error result, string response) : base(response)
            {
                Result = result;
            }
        }

        /// <summary>Refused with success false in the envelope (the reply itself is OK).</summary>
        private static Refused Declined(string response)
        {
            return new Refused(Error.OK, response);
        }

        public static Map Envelope(bool success, MessagePackObject data, string response)
        {
            return new Map { { "success", success }, { "data", data }, { "response", response }, { "version", Version } };
        }

        private static Map Ok(MessagePackObject data = default(MessagePackObject))
        {
            return Envelope(true, data, "ok");
        }

        public Map Request(PlayerRecord p, string name, Map args, out Error result)
        {
            result = Error.OK;
            try
            {
                m_store.NewDay(p);
                return Run(p, name, args);
            }
            catch (Refused refused)
            {
                result = refused.Result;
                return Envelope(false, MessagePackObject.Nil, refused.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("[PlaygroundServer] script request " + name + " failed: " + e);
                result = Error.SCRIPT_EXCEPTION;
                return Envelope(false, MessagePackObject.Nil, "exception");
            }
        }

        private Map Run(PlayerRecord p, string name, Map args)
        {
            switch (name)
            {
                case "startTutorial":
                {
                    Map crate = OpenCrate(p, CrateRules(Text(args, "crate")));
                    StartRun(p, List(crate, "items").Select(item => Text(item.AsDictionary(), "id").Replace("manual_", string.Empty)), false);
                    return Ok(V(crate));
                }
                case "startRun":
                    StartRun(p, (List(args, "team") ?? new List<MessagePackObject>()).Where(id => id.IsRaw).Select(id => id.AsString()), Bool(args, "adsWatched"));
                    return Ok();
                case "continueRun":
                    return Ok(V(StageData(p)));
                case "completedStage":
                    return CompletedStage(p, args);
                case "completedRun":
                    return CompletedRun(p, Bool(args, "adsWatched"));
                case "getStartingCoinAdBonus":
                    p.Props["van_ad_bonus"] = Long(Rules, "van_ad_bonus_per_stage") * (Long(p.Props, "highest_stage") + 1);
                    return Ok();
                case "getStartingCoinsVal":
                    return Ok(Long(Rules, "start_coins"));
                case "upgradeSurvivorGunLevel":
                    return UpgradeGun(p, Text(args, "all") == "all", Text(args, "survivorID"));
                case "upgradeSurvivorLevel":
                    return UpgradeSurvivor(p, Text(args, "survivorID"), null);
                case "upgradeSurvivorRank":
                    return UpgradeRank(p, Text(args, "survivorID"));
                case "upgradeSurvivorPassive":
                    return UpgradeSurvivor(p, Text(args, "survivorID"), "Passive");
                case "upgradeSurvivorActive":
                    return UpgradeSurvivor(p, Text(args, "survivorID"), "Active");
                case "purchase_crate_by_sku":
                case "tutorial_purchase_crate_by_sku":
                    return PurchaseCrate(p, Text(args, "skuId"));
                case "claimTimeBasedCrate":
                    return ClaimTimeBasedCrate(p, Text(args, "id"), Bool(args, "upsell"));
                case "claimCalendarReward":
                    return ClaimCalendarReward(p);
                case "claimDailyObjective":
                {
                    Map daily = Sub(p.Props, "daily_obj");
                    if (daily == null || Bool(daily, "done") || Long(daily, "prog") < Long(daily, "req"))
                    {
                        throw Declined("not_ready");
                    }
                    daily["done"] = true;
                    daily["day"] = Store.Today();
                    Give(p, "premium_currency", Long(Sub(m_store.Tuning("challenges"), Text(daily, "id")), "reward"));
                    return Ok();
                }
                case "claimAchievement":
                    return ClaimAchievement(p, Text(args, "id"));
                case "purchaseAutoPlayPlus":
                    Spend(p, "premium_currency", Long(m_store.Tuning("unlocks"), "autoPlusButtonUnlockCost"));
                    p.Props["auto_plus_unlocked"] = true;
                    return Ok();
                case "purchaseVanModule":
                    return PurchaseVanModule(p);
                case "upgradeVanModule":
                {
                    Map module = OwnedModule(p, Text(args, "id"));
                    long max = Long(Sub(m_store.Tuning("modules"), Text(module, "id")), "max_level");
                    if (max > 0 && Long(module, "lvl") >= max)
                    {
                        throw Declined("max_level");
                    }
                    Spend(p, "prestige_tokens", Long(module, "cost"));
                    Add(module, "lvl", 1);
                    module["cost"] = Grow(Long(module, "cost"));
                    if (Text(module, "id") == "van_distance")
                    {
                        RaiseVanLevel(p);
                    }
                    return Ok();
                }
                case "sellVanModule":
                {
                    Map module = OwnedModule(p, Text(args, "id"));
                    Spend(p, "premium_currency", Long(Sub(m_store.Tuning("player"), "modules"), "sell_cost"));
                    List(Sub(p.Props, "modules"), "owned").Remove(V(module));
                    return Ok();
                }
                case "purchaseVanUpgrade":
                    if (Text(args, "upgradeId") == "VanLevel")
                    {
                        RaiseVanLevel(p);
                    }
                    else
                    {
                        Add(p.Props, "inv_" + Text(args, "upgradeId"), 1);
                    }
                    return Ok();
                case "joinTournament":
                {
                    Map stats = Sub(m_store.Tuning("tournament"), "stats");
                    Spend(p, "prestige_tokens", Long(stats, "cost"));
                    p.Props["t_id"] = Text(stats, "id");
                    p.Props["t_board"] = Text(stats, "id");
                    p.Props["t_active"] = true;
                    p.Props["t_paid"] = true;
                    p.Props["t_claimed"] = false;
                    p.Profile["tourny_team"] = TeamText(p);
                    return Ok();
                }
                case "leaveTournament":
                    p.Props["t_active"] = false;
                    return Ok();
                case "claimTournamentReward":
                    return ClaimTournamentReward(p);
                case "rewardTreasureZombiePremiumCurrency":
                {
                    string currency = Bool(p.Props, "tz_premium") ? "premium_currency" : "coins";
                    Give(p, currency, Long(p.Props, "tz_reward"));
                    p.Props["tz_reward"] = 0;
                    return Ok(currency);
                }
                case "requestMemberInfo":
                {
                    var entry = m_store.Ranked(Text(args, "id") ?? string.Empty, Bool(args, "isInverse")).FirstOrDefault(e => e.PKey == p.PKey);
                    if (entry.Rank == 0)
                    {
                        throw new Refused(Error.NOT_FOUND, "not_ranked");
                    }
                    return Ok(V(new Map { { "rank", entry.Rank }, { "score", entry.Score } }));
                }
                case "timeTillTomorrow":
                    return Ok(86400000 - Store.Now() % 86400000);
                case "toggleAIMode":
                case "set_config":
                    // Settings: the names the request sends are the props' names.
                    foreach (string key in new[] { "gp_aiMode", "cfg_sfx_volume", "cfg_bgm_volume" }.Where(k => args.ContainsKey(k)))
                    {
                        p.Props[key] = args[key];
                    }
                    return Ok();
                default:
                    return Ok();
            }
        }

        /// <summary>A script message (no reply); true when it changed the player.</summary>
        public bool Message(PlayerRecord p, string name, Map args)
        {
            try
            {
                switch (name)
                {
                    case "tutorialProgress":
                        Sub(p.Props, "tutorial")[Text(args, "tutorialStep")] = true;
                        return true;
                    case "set_lb_name":
                        p.Profile["name"] = Text(args, "name");
                        return true;
                    case "rate_presented":
                        // {rated: bool} or {later: true}; "later" asks again.
                        Sub(p.Props, "rate")["presented"] = args.ContainsKey("rated");
                        return true;
                    case "new_rate_presented":
                        Add(Sub(p.Props, "rate_new"), "timesShown", 1);
                        return true;
                    case "new_rate_did_review":
                        Sub(p.Props, "rate_new")["didReview"] = true;
                        return true;
                    case "new_rate_did_feedback":
                        Sub(p.Props, "rate_new")["didFeedback"] = true;
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[PlaygroundServer] script message " + name + " failed: " + e);
                return false;
            }
        }

        // Runs ----------------------------------------------------------------------------------

        /// <summary>A new run with the unlocked survivors named (first = leader), from the starting stage.</summary>
        private void StartRun(PlayerRecord p, IEnumerable<string> ids, bool adsWatched)
        {
            List<string> members = ids.Where(id => Bool(Sub(p.Props, "s_" + id), "unlocked")).Distinct().Take((int)Long(Rules, "team_size")).ToList();
            if (members.Count == 0)
            {
                throw Declined("no_team");
            }
            long stage = Long(p.Props, "starting_stage");
            p.Props["team"] = V(members.Select(id => V(Member(p, id))).ToList());
            p.Props["last_leader"] = members[0];
            p.Props["on_run"] = true;
            p.Props["stage"] = stage;
            p.Props["coins"] = Long(Rules, "start_coins") + (adsWatched ? Long(p.Props, "van_ad_bonus") : 0);
            p.Props["van_ad_bonus"] = 0;
            p.Props["prestige_level_reward"] = 0;
            p.Props["prestige_boss_reward"] = 0;
            // next_* are 0-based days; a boss comes on every boss_every-th day of the count.
            p.Props["next_boss"] = stage + Long(Rules, "boss_every") - 1 - stage % Long(Rules, "boss_every");
            p.Props["next_prestige"] = stage + Long(Rules, "prestige_every") - 1;
            p.Props["next_crate"] = stage + Long(Rules, "crate_every") - 1;
        }

        /// <summary>A team member for the stage, from the survivor's tuning: gun level 0, its active's value at its active level.</summary>
        private Map Member(PlayerRecord p, string id)
        {
            Map tuning = Sub(m_store.Tuning("survivors"), id);
            Map active = Sub(m_store.Tuning("actives"), Text(tuning, "activeID"));
            Map gun = new Map
            {
                { "type", tuning["gunType"] },
                { "ammo", tuning["gunInitAmmoCount"] },
                { "critical_chance", tuning["gunBaseCritChance"] },
                { "critical_multiplier", tuning["gunCritDamMult"] },
                // The stage's fire rate is the time between rounds.
                { "fire_rate", (float)(1.0 / Double(tuning, "attacksPerSecond")) },
            };
            foreach (string key in new[] { "gunRoundsInBurst", "gunBulletsPerShot" }.Where(k => tuning.ContainsKey(k)))
            {
                gun["bullets_pre_shot"] = tuning[key];
            }
            long damage = Long(tuning, "gunBaseDam");
            return new Map
            {
                { "id", id },
                { "reload_time", tuning["reloadTime"] },
                { "leader_reload_time", Double(tuning, "reloadTime") * Double(Rules, "leader_reload_factor") },
                { "attack_rate", tuning["attacksPerSecond"] },
                { "gun", V(gun) },
                { "active", V(new Map { { "cooldown", Rules["active_cooldown"] }, { "lu", 0 }, { "duration", Double(active, "duration") },
                    { "cv", ActiveValue(active, Long(Sub(Survivor(p, id), "Active"), "cl")) } }) },
                { "cl", 0 },
                { "cv", damage },
                { "ua", Math.Max(1, (long)Math.Round(damage * Double(tuning, "initLevelDamMod"))) },
                { "uc", Long(Rules, "gun_upgrade_cost") },
            };
        }

        /// <summary>
        /// An active's value at a level, as the game's survivor book computes it: a damage grown by
        /// active_scaler of itself a level, or a multiplier grown by active_scaler a level.
        /// </summary>
        private static double ActiveValue(Map active, long level)
        {
            Map damage = Sub(active, "damage");
            if (damage != null)
            {
                return Double(damage, "init_damage") * (1 + Double(damage, "active_scaler") * level);
            }
            Map multiplier = Sub(active, "multiplier");
            return Double(multiplier, "init_multiplier") + Double(multiplier, "active_scaler") * level;
        }

        /// <summary>
        /// continueRun's data: Data/rules.json "stage", zombie health grown by the day. On a boss day
        /// the rules' bosses come in turn; on other days, every special_zombies.every days (from day
        /// .at), one special kind in turn joins the waves. Every treasure_zombie.every days (from day
        /// .at) the treasure zombie comes, its reward for the upsell set (gems on every
        /// premium_every-th such day, coins otherwise).
        /// </summary>
        private Map StageData(PlayerRecord p)
        {
            long day = Long(p.Props, "stage");
            Map stage = Sub(Rules, "stage");
            double scale = 1 + Double(stage, "health_growth") * day;
            List<MessagePackObject> zombieTypes = List(stage, "zombie_types").ToList();
            List<MessagePackObject> waves = List(stage, "waves").ToList();
            Map data = new Map
            {
                { "coinVal", stage["coinVal"] },
                { "bonus", stage["bonus"] },
                { "c", stage["c"] },
                { "tn", stage["template"] },
            };
            if (BossDay(day))
            {
                IList<MessagePackObject> bosses = List(stage, "bosses");
                data["boss"] = bosses[(int)(day / Long(Rules, "boss_every") % bosses.Count)];
            }
            else if (OnDay(Sub(stage, "special_zombies"), day))
            {
                Map special = Sub(stage, "special_zombies");
                IList<MessagePackObject> kinds = List(special, "kinds");
                Map kind = kinds[(int)(day / Long(special, "every") % kinds.Count)].AsDictionary();
                foreach (MessagePackObject wave in List(kind, "waves"))
                {
                    Map spawn = Copy(wave.AsDictionary());
                    spawn["id"] = zombieTypes.Count;
                    waves.Add(V(spawn));
                }
                zombieTypes.Add(kind["type"]);
            }
            Map types = new Map();
            for (int i = 0; i < zombieTypes.Count; i++)
            {
                Map type = Copy(zombieTypes[i].AsDictionary());
                type["h"] = Double(type, "h") * scale;
                // The waves name their zombie type by this index.
                types[i] = V(type);
            }
            data["zT"] = V(types);
            data["z"] = V(waves);
            Map treasure = Sub(stage, "treasure_zombie");
            if (OnDay(treasure, day))
            {
                data["tZ"] = treasure["data"];
                p.Props["tz_reward"] = Long(treasure, "reward");
                p.Props["tz_premium"] = day / Long(treasure, "every") % Long(treasure, "premium_every") == Long(treasure, "premium_every") - 1;
            }
            return data;
        }

        /// <summary>Every boss_every-th day of the count (0-based days 4, 9, ... for 5) brings a boss.</summary>
        private bool BossDay(long day)
        {
            return (day + 1) % Long(Rules, "boss_every") == 0;
        }

        /// <summary>Whether the day is one of a rule's days: every .every days from day .at.</summary>
        private static bool OnDay(Map rule, long day)
        {
            return rule != null && day % Long(rule, "every") == Long(rule, "at");
        }

        private Map CompletedStage(PlayerRecord p, Map args)
        {
            bool won = Bool(args, "success");
            long kills = Long(args, "zombiesKilled");
            Give(p, "coins", Long(args, "coinsEarned"));
            Give(p, "premium_currency", Long(args, "diamondsEarned"));

            // The last use of each slot's active ability this stage.
            Map used = Sub(args, "usedAbilities");
            IList<MessagePackObject> team = List(p.Props, "team");
            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in used ?? new Map())
            {
                int slot = (int)Convert.ToInt64(pair.Key.ToObject());
                IList<MessagePackObject> times = pair.Value.AsList();
                if (team != null && slot < team.Count && team[slot].IsDictionary && times.Count > 0)
                {
                    Sub(team[slot].AsDictionary(), "active")["lu"] = times[times.Count - 1];
                }
            }

            Progress(p, "kills", kills);
            AddScore(p, "dmg", Long(args, "totalDamage"));
            AddScore(p, "kill", kills);

            List<MessagePackObject> crates = new List<MessagePackObject>();
            if (won)
            {
                Progress(p, "days", 1);
                AddScore(p, "days", 1);
                long done = Long(p.Props, "stage");
                long stage = done + 1;
                p.Props["stage"] = stage;
                if (stage > Long(p.Props, "highest_stage"))
                {
                    // A new best day: the rate prompt counts them.
                    Add(Sub(p.Props, "rate_new"), "timesScoreBeaten", 1);
                    p.Props["highest_stage"] = stage;
                }
                p.Props["prestige_level_reward"] = (stage - Long(p.Props, "starting_stage")) * Long(Rules, "prestige_per_stage");
                if (done >= Long(p.Props, "next_crate"))
                {
                    crates.Add(V(OpenCrate(p, CrateRules(Text(Rules, "stage_crate")))));
                    Add(p.Props, "next_crate", Long(Rules, "crate_every"));
                }
                if (BossDay(done))
                {
                    Add(p.Props, "prestige_boss_reward", Long(Rules, "prestige_per_boss"));
                    p.Props["next_boss"] = done + Long(Rules, "boss_every");
                }
                if (done >= Long(p.Props, "next_prestige"))
                {
                    Add(p.Props, "next_prestige", Long(Rules, "prestige_every"));
                }
                if (stage >= Long(m_store.Tuning("unlocks"), "autoButtonUnlock"))
                {
                    p.Props["auto_unlocked"] = true;
                }
                SetBest(p, "high", Long(p.Props, "highest_stage"));
                if (Bool(p.Props, "t_active"))
                {
                    SetBest(p, Text(p.Props, "t_board"), stage);
                    p.Profile["tourny_team"] = TeamText(p);
                }
            }
            return Ok(crates.Count > 0 ? V(crates) : MessagePackObject.Nil);
        }

        /// <summary>Prestige: the run's rewards become prestige tokens and the player is back at base.</summary>
        private Map CompletedRun(PlayerRecord p, bool adsWatched)
        {
            long earned = Long(p.Props, "prestige_level_reward") + Long(p.Props, "prestige_boss_reward");
            if (adsWatched)
            {
                earned = (long)(earned * Double(Sub(m_store.Tuning("player"), "prestige"), "upsellMultiplier"));
            }
            Give(p, "prestige_tokens", earned);
            p.Props["last_prestige_earned"] = earned;
            Add(p.Props, "runs", 1);
            p.Props["on_run"] = false;
            p.Props["team"] = V(new List<MessagePackObject>());
            p.Props["coins"] = 0;
            p.Props["stage"] = Long(p.Props, "starting_stage");
            p.Props["prestige_level_reward"] = 0;
            p.Props["prestige_boss_reward"] = 0;
            return Ok();
        }

        // Upgrades ------------------------------------------------------------------------------

        /// <summary>One gun level for the team member named, or for each team member the coins cover.</summary>
        private Map UpgradeGun(PlayerRecord p, bool all, string id)
        {
            List<MessagePackObject> results = new List<MessagePackObject>();
            foreach (MessagePackObject slot in List(p.Props, "team") ?? new List<MessagePackObject>())
            {
                Map member = slot.IsDictionary ? slot.AsDictionary() : null;
                if (member == null || (!all && Text(member, "id") != id) || Long(p.Props, "coins") < Long(member, "uc"))
                {
                    continue;
                }
                Give(p, "coins", -Long(member, "uc"));
                Add(member, "cl", 1);
                Add(member, "cv", Long(member, "ua"));
                member["uc"] = Grow(Long(member, "uc"));
                results.Add(Text(member, "id"));
            }
            if (results.Count == 0)
            {
                throw Declined("not_enough_coins");
            }
            return Ok(V(new Map { { "results", V(results) } }));
        }

        /// <summary>The survivor's level (skill null) or its Passive/Active ability, for prestige tokens.</summary>
        private Map UpgradeSurvivor(PlayerRecord p, string id, string skill)
        {
            Map survivor = Survivor(p, id);
            if (!Bool(survivor, "unlocked"))
            {
                throw Declined("locked");
            }
            Map target = skill == null ? survivor : Sub(survivor, skill);
            string level = skill == null ? "level_cl" : "cl";
            string cost = skill == null ? "level_uc" : "uc";
            if (skill != null)
            {
                string ability = Text(Sub(m_store.Tuning("survivors"), id), skill == "Passive" ? "passiveID" : "activeID");
                long max = Long(Sub(m_store.Tuning(skill == "Passive" ? "passives" : "actives"), ability), "max_level");
                if (max > 0 && Long(target, level) >= max)
                {
                    throw Declined("max_level");
                }
            }
            Spend(p, "prestige_tokens", Long(target, cost));
            Add(target, level, 1);
            target[cost] = Grow(Long(target, cost));
            return Ok();
        }

        /// <summary>The next rank, for the survivor's cards (inv_manual_&lt;id&gt;) as tuning rank.cost_levels asks.</summary>
        private Map UpgradeRank(PlayerRecord p, string id)
        {
            Map survivor = Survivor(p, id);
            IList<MessagePackObject> costs = List(Sub(m_store.Tuning("player"), "rank"), "cost_levels");
            long rank = Long(survivor, "rank_cl");
            if (rank >= costs.Count)
            {
                throw Declined("max_rank");
            }
            long cost = costs[(int)rank].AsInt64();
            if (Long(p.Props, "inv_manual_" + id) < cost)
            {
                throw Declined("not_enough_cards");
            }
            Add(p.Props, "inv_manual_" + id, -cost);
            Add(survivor, "rank_cl", 1);
            return Ok();
        }

        private Map PurchaseVanModule(PlayerRecord p)
        {
            IList<MessagePackObject> owned = List(Sub(p.Props, "modules"), "owned");
            List<string> left = m_store.Tuning("modules").Keys.Select(k => k.AsString())
                .Where(id => !owned.Any(o => Text(o.AsDictionary(), "id") == id)).ToList();
            if (left.Count == 0 || owned.Count >= Long(Sub(m_store.Tuning("player"), "modules"), "max_owned"))
            {
                throw Declined("no_slot");
            }
            Spend(p, "prestige_tokens", Long(p.Props, "van_module_cost"));
            // Newest first.
            owned.Insert(0, V(new Map { { "id", left[Random.Shared.Next(left.Count)] }, { "cost", Long(Rules, "module_upgrade_cost") }, { "lvl", 1 } }));
            p.Props["van_module_cost"] = Grow(Long(p.Props, "van_module_cost"));
            return Ok();
        }

        /// <summary>
        /// One van level (inv_VanLevel): the van reaches tuning van.init_level_bonus days at the first
        /// level and per_level_bonus more at each next one, and the next run starts there.
        /// </summary>
        private void RaiseVanLevel(PlayerRecord p)
        {
            Map van = Sub(m_store.Tuning("player"), "van");
            Add(p.Props, "inv_VanLevel", 1);
            p.Props["starting_stage"] = Long(van, "init_level_bonus") + Long(van, "per_level_bonus") * (Long(p.Props, "inv_VanLevel") - 1);
            if (!Bool(p.Props, "on_run"))
            {
                p.Props["stage"] = p.Props["starting_stage"];
            }
        }

        private Map OwnedModule(PlayerRecord p, string id)
        {
            MessagePackObject module = List(Sub(p.Props, "modules"), "owned").FirstOrDefault(o => Text(o.AsDictionary(), "id") == id);
            if (module.IsNil)
            {
                throw Declined("not_owned");
            }
            return module.AsDictionary();
        }

        // Crates and rewards --------------------------------------------------------------------

        private Map PurchaseCrate(PlayerRecord p, string sku)
        {
            Map tuning = Sub(m_store.Tuning("skus"), sku ?? string.Empty);
            if (tuning == null || Text(tuning, "currency_id") == "iap")
            {
                throw Declined("unknown_sku");
            }
            Map crate = CrateRules(sku);
            Spend(p, Text(tuning, "currency_id"), Long(tuning, "currency_amount"));
            return Ok(V(OpenCrate(p, crate)));
        }

        /// <summary>A free crate (daily_rewards tuning): first_timer before the first claim, then timer, at most maxPerDay a day.</summary>
        private Map ClaimTimeBasedCrate(PlayerRecord p, string id, bool upsell)
        {
            Map reward = Sub(m_store.Tuning("daily_rewards"), id ?? string.Empty);
            if (reward == null)
            {
                throw Declined("unknown_reward");
            }
            long last = Long(p.Props, id + "_lc");
            long claimsToday = last / 86400000 == Store.Today() ? Long(p.Props, id + "_cc") : 0;
            long timer = 1000 * (Long(p.Props, id + "_tc") == 0 && Long(reward, "first_timer") > 0 ? Long(reward, "first_timer") : Long(reward, "timer"));
            if (claimsToday >= Long(reward, "maxPerDay"))
            {
                throw Declined("max_reached");
            }
            if (last != 0 && last + timer > Store.Now())
            {
                throw Declined("not_ready");
            }
            Map crate = CrateRules(Text(reward, upsell ? "rewardUpsell" : "reward"));
            Add(p.Props, id + "_tc", 1);
            p.Props[id + "_lc"] = Store.Now();
            p.Props[id + "_cc"] = claimsToday + 1;
            Map opened = OpenCrate(p, crate);
            opened["free"] = id;
            return Ok(V(opened));
        }

        /// <summary>The calendar's next item (dc_cal {id, prog, st}), one a day from day st.</summary>
        private Map ClaimCalendarReward(PlayerRecord p)
        {
            Map calendar = Sub(p.Props, "dc_cal");
            MessagePackObject items;
            long progress = Long(calendar, "prog");
            if (calendar == null || !m_store.Tuning("calendars").TryGetValue(Text(calendar, "id"), out items) || progress >= items.AsList().Count)
            {
                throw Declined("calendar_done");
            }
            if (Store.Today() - Long(calendar, "st") - (progress - 1) != 1)
            {
                throw Declined("not_ready");
            }
            Map item = items.AsList()[(int)progress].AsDictionary();
            calendar["prog"] = progress + 1;
            if (Text(item, "item") == "crate")
            {
                return Ok(V(OpenCrate(p, CrateRules(Text(item, "bundle")))));
            }
            Give(p, Text(item, "item"), Long(item, "count"));
            return Ok(Text(item, "item"));
        }

        /// <summary>The finished rank of an achievement (props achievements {id: {prog, rank}}), for its gems.</summary>
        private Map ClaimAchievement(PlayerRecord p, string id)
        {
            Map entry = Sub(Sub(p.Props, "achievements"), id ?? string.Empty);
            IList<MessagePackObject> ranks = List(Sub(m_store.Tuning("achievements"), id ?? string.Empty), "ranks");
            long rank = Long(entry, "rank");
            if (entry == null || ranks == null || rank >= ranks.Count || Long(entry, "prog") < Long(ranks[(int)rank].AsDictionary(), "required"))
            {
                throw Declined("not_ready");
            }
            Give(p, "premium_currency", Long(ranks[(int)rank].AsDictionary(), "reward"));
            entry["rank"] = rank + 1;
            return Ok();
        }

        /// <summary>The reward of the tier the player's rank on the tournament board falls in.</summary>
        private Map ClaimTournamentReward(PlayerRecord p)
        {
            string board = Text(p.Props, "t_board") ?? string.Empty;
            int rank = m_store.Ranked(board, false).FirstOrDefault(e => e.PKey == p.PKey).Rank;
            IList<MessagePackObject> rewards = List(m_store.Tuning("tournament"), "rewards");
            int tier = rewards.ToList().FindIndex(r => Long(r.AsDictionary(), "start_rank") <= rank && rank <= Long(r.AsDictionary(), "end_rank"));
            if (Bool(p.Props, "t_claimed") || rank == 0 || tier < 0)
            {
                throw new Refused(Error.NOT_FOUND, "no_reward");
            }
            Map reward = rewards[tier].AsDictionary();
            Give(p, "prestige_tokens", Long(reward, "prestige"));
            Give(p, "premium_currency", Long(reward, "premium"));
            List<MessagePackObject> crates = (List(reward, "crates") ?? new List<MessagePackObject>())
                .Select(c => V(OpenCrate(p, CrateRules(Text(c.AsDictionary(), "bundle"))))).ToList();
            foreach (MessagePackObject survivor in List(reward, "survivors") ?? new List<MessagePackObject>())
            {
                string id = Text(survivor.AsDictionary(), "name").Replace("manual_", string.Empty);
                Survivor(p, id)["unlocked"] = true;
                Add(p.Props, "inv_manual_" + id, Long(survivor.AsDictionary(), "count"));
            }
            p.Props["t_claimed"] = true;
            p.Props["t_active"] = false;
            return Ok(V(new Map { { "crates", V(crates) }, { "tier", tier } }));
        }

        private Map CrateRules(string id)
        {
            Map crate = Sub(Sub(Rules, "crates"), id ?? string.Empty);
            if (crate == null)
            {
                throw Declined("unknown_crate");
            }
            return crate;
        }

        /// <summary>
        /// Opens a crate of Data/rules.json "crates": picks survivors from its pool, each giving cards
        /// (inv_manual_&lt;id&gt;) and unlocking the survivor; one unlocked during a run joins a free
        /// team slot. Answers the game's crate {items: [{id, count, unlocked}], anim}.
        /// </summary>
        private Map OpenCrate(PlayerRecord p, Map crate)
        {
            IList<MessagePackObject> pool = List(crate, "pool");
            List<MessagePackObject> items = new List<MessagePackObject>();
            for (long i = 0; i < Long(crate, "picks"); i++)
            {
                string id = pool[Random.Shared.Next(pool.Count)].AsString();
                Map survivor = Survivor(p, id);
                bool newlyUnlocked = !Bool(survivor, "unlocked");
                survivor["unlocked"] = true;
                Add(p.Props, "inv_manual_" + id, Long(crate, "cards"));
                items.Add(V(new Map { { "id", "manual_" + id }, { "count", Long(crate, "cards") }, { "unlocked", newlyUnlocked } }));
                IList<MessagePackObject> team = List(p.Props, "team");
                if (newlyUnlocked && Bool(p.Props, "on_run") && team != null && team.Count(m => m.IsDictionary) < Long(Rules, "team_size"))
                {
                    team.Add(V(Member(p, id)));
                }
            }
            long tokens = Long(crate, "prestige_tokens");
            if (tokens > 0)
            {
                Give(p, "prestige_tokens", tokens);
                items.Add(V(new Map { { "id", "prestige_tokens" }, { "count", tokens } }));
            }
            return new Map { { "items", V(items) }, { "anim", crate["anim"] } };
        }

        // Scores and progress -------------------------------------------------------------------

        /// <summary>Daily objective (up to its requirement) and achievements whose tuning key Data/rules.json "progress" maps to the stat.</summary>
        private void Progress(PlayerRecord p, string stat, long amount)
        {
            Map keys = Sub(Rules, "progress");
            Map daily = Sub(p.Props, "daily_obj");
            if (daily != null && !Bool(daily, "done") && Text(keys, Text(daily, "id") ?? string.Empty) == stat)
            {
                daily["prog"] = Math.Min(Long(daily, "prog") + amount, Long(daily, "req"));
            }
            if (!p.Props.ContainsKey("achievements"))
            {
                p.Props["achievements"] = V(new Map());
            }
            Map achievements = Sub(p.Props, "achievements");
            foreach (string key in m_store.Tuning("achievements").Keys.Select(k => k.AsString()).Where(k => Text(keys, k) == stat))
            {
                if (!achievements.ContainsKey(key))
                {
                    achievements[key] = V(new Map { { "prog", 0 }, { "rank", 0 } });
                }
                Add(Sub(achievements, key), "prog", amount);
            }
        }

        /// <summary>Adds to the stat's daily and weekly boards.</summary>
        private void AddScore(PlayerRecord p, string stat, long amount)
        {
            foreach (string board in new[] { stat + "_d", stat + "_w" })
            {
                SetBest(p, board, m_store.Score(board, p.PKey) + amount);
            }
        }

        private void SetBest(PlayerRecord p, string board, long score)
        {
            m_store.SetScore(board, p.PKey, Math.Max(score, m_store.Score(board, p.PKey)));
            p.Profile[board + "_team"] = TeamText(p);
        }

        /// <summary>The team's survivor ids by slot, comma separated, five slots.</summary>
        private string TeamText(PlayerRecord p)
        {
            IList<MessagePackObject> team = List(p.Props, "team") ?? new List<MessagePackObject>();
            return string.Join(",", Enumerable.Range(0, 5).Select(i => i < team.Count && team[i].IsDictionary ? Text(team[i].AsDictionary(), "id") : string.Empty));
        }

        // Currencies: coins and prestige_tokens are props, premium_currency is the player's Meta. --

        private static void Give(PlayerRecord p, string currency, long amount)
        {
            if (currency == "premium_currency")
            {
                p.Meta += (int)amount;
            }
            else
            {
                Add(p.Props, currency, amount);
            }
        }

        private static void Spend(PlayerRecord p, string currency, long amount)
        {
            long balance = currency == "premium_currency" ? p.Meta : Long(p.Props, currency);
            if (balance < amount)
            {
                throw Declined("not_enough_" + currency);
            }
            Give(p, currency, -amount);
        }

        private long Grow(long cost)
        {
            return (long)Math.Ceiling(cost * Double(Rules, "cost_growth"));
        }

        private static Map Survivor(PlayerRecord p, string id)
        {
            Map survivor = Sub(p.Props, "s_" + id);
            if (survivor == null)
            {
                throw Declined("unknown_survivor");
            }
            return survivor;
        }

        // Map access: a missing key reads as 0, false, null. ---------------------------------------

        private static MessagePackObject V(Map map)
        {
            return new MessagePackObject(map);
        }

        private static MessagePackObject V(List<MessagePackObject> list)
        {
            return new MessagePackObject(list);
        }

        private static Map Copy(Map map)
        {
            Map copy = new Map();
            foreach (KeyValuePair<MessagePackObject, MessagePackObject> pair in map)
            {
                copy[pair.Key] = pair.Value;
            }
            return copy;
        }

        private static MessagePackObject Get(Map map, string key)
        {
            MessagePackObject value;
            return map != null && map.TryGetValue(key, out value) ? value : MessagePackObject.Nil;
        }

        private static long Long(Map map, string key)
        {
            object value = Get(map, key).ToObject();
            return value == null || value is bool ? 0 : Convert.ToInt64(value);
        }

        private static double Double(Map map, string key)
        {
            object value = Get(map, key).ToObject();
            return value == null || value is bool ? 0 : Convert.ToDouble(value);
        }

        /// <summary>A bool, or an integer other than 0.</summary>
        private static bool Bool(Map map, string key)
        {
            object value = Get(map, key).ToObject();
            return value is bool b ? b : value is long l && l != 0;
        }

        private static string Text(Map map, string key)
        {
            MessagePackObject value = Get(map, key);
            return value.IsRaw ? value.AsString() : null;
        }

        private static Map Sub(Map map, string key)
        {
            MessagePackObject value = Get(map, key);
            return value.IsDictionary ? value.AsDictionary() : null;
        }

        private static IList<MessagePackObject> List(Map map, string key)
        {
            MessagePackObject value = Get(map, key);
            return value.IsList ? value.AsList() : null;
        }

        private static void Add(Map map, string key, long amount)
        {
            map[key] = Long(map, key) + amount;
        }
    }
}
