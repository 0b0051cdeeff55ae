/*
 * Runs the tutorial intro before normal spawning. Once the "walker" pool exists, it spawns weak,
 * harmless walkers at the tutorial positions, fades in the intro and shows the reload screen.
 * Their animations are slowed after 0.3 seconds, and again whenever the first one's animator speed
 * is back at 1.0. When no zombie is active any more, the currency and progress panels are shown
 * and the SpawnSystemControl on the same object starts the spawn system. The flash-bang call runs
 * on every update, before and after the zombies exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SpawnSystemFSM
{
    public class TutorialIntroState : FSMState
    {
        public TutorialIntroState(SpawnSystemData a_data)
        {
            stateID = SpawnSystemStateID.K_INTRO_TUTORIAL;
        }

        public override void DoOnEnterState()
        {
            // Resets both guards so that each entry spawns a new set of zombies and restarts the
            // 0.3 second slow-down timer.
            m_zombiesSpawned = false;
            m_timer = 0.3f;
        }

        public override void DoUpdateState(GameObject a_gameObject)
        {
            // Spawning waits for the "walker" pool because DoSpawnCrawlers requests that zombie
            // type.
            if (!m_zombiesSpawned && ObjectPoolManager.Instance.HasObjectPool("walker"))
            {
                DoSpawnCrawlers();
                StageManager.Instance.GetStageView().FadeInTutorialIntro(2.0f);
                TutorialManager.Instance.ShowReloadScreen();
                m_zombiesSpawned = true;
            }
            else if (m_zombiesSpawned && m_timer > 0)
            {
                m_timer -= Time.deltaTime;
                if (m_timer <= 0)
                {
                    DoPauseZombieAnimations();
                }
            }

            // Once no zombie is active (or the zombie manager is not ready), the panels are shown
            // and the regular spawn system starts.
            if (m_zombiesSpawned && !ZombieManager.Instance.HasActiveZombies())
            {
                TutorialManager.Instance.ShowCurrencyAndProgressPanels();
                a_gameObject.GetComponent<SpawnSystemControl>().StartSpawnSystem();
            }

            // Only m_zombies[0] is checked; if its animator speed is exactly 1.0, every tutorial
            // zombie is slowed again.
            if (m_zombiesSpawned && m_zombies[0].GetComponent<ZombieView>().m_puppet.GetComponent<Animator>().speed == 1.0f)
            {
                DoPauseZombieAnimations();
            }
            ZombieManager.Instance.FlashBangZombies(1.0f, 99.0f);
        }

        private void DoSpawnCrawlers()
        {
            m_zombies = new List<GameObject>();
            // One ZombieToSpawn object is reused for every position, with only m_speed changed
            // before each SpawnZombie call; health is 0.1 and attack strength 0.
            ZombieToSpawn z = new ZombieToSpawn();
            z.m_type = "walker";
            z.m_health = 0.1f;
            z.m_attackStrength = 0.0f;
            // Clears the tutorial's pending start-stage request before the intro zombies appear.
            TutorialManager.Instance.m_isStartStageRequestPending = false;
            var positions = TutorialManager.Instance.m_tutorialZombieLocations;
            foreach (Vector3 pos in positions)
            {
                // Each zombie gets its own speed, drawn from 0.1 to 0.2.
                float speed = Random.Range(0.1f, 0.2f);
                z.m_speed = speed;
                GameObject zombie = ZombieManager.Instance.SpawnZombie(z, pos);
                TutorialManager.Instance.OnTutorialZombieCreate(zombie);
                m_zombies.Add(zombie);
            }
        }

        private void DoPauseZombieAnimations()
        {
            foreach (GameObject zombie in m_zombies)
            {
                // Sets each animator to a random speed between 0.2 and 0.3, which makes it play
                // visibly slower than normal speed 1.0.
                zombie.GetComponent<ZombieView>().m_puppet.GetComponent<Animator>().speed = Random.Range(0.2f, 0.3f);
            }
        }

        private bool m_zombiesSpawned;
        private List<GameObject> m_zombies;
        private float m_timer;
    }
}
