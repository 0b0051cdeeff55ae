/*
 * Holds the runtime state of one survivor's active ability: its status, its countdown and its
 * remaining touch targets. Cooldown, duration and values are read live from LocalPlayer's team
 * entry for m_slot and from TuningManager by m_id. Init must run first; it sets the slot and id,
 * subscribes to stage enter and exit, and chooses Cooldown or Ready from server time. UpdateTimer,
 * called per frame by the owner, moves Active to Cooldown and Cooldown to Ready. Only SwitchState
 * changes the status, and it raises the events that ActivePFX subclasses subscribe to.
 */
using System;

using UnityEngine;

[Serializable]
public class ActiveAbilityData {
    public int m_slot;
    public string m_id;

    private float m_cooldownBonus = 0f;
    /// <summary>
    /// True only between the stage's enter and exit events; it gates ShouldFire.
    /// </summary>
    private bool m_canFire = false;
    private int m_maxTargets;
    private int m_targets;
    private ActiveStatus m_status;
    private float m_duration;
    private float m_counter;
    /// <summary>
    /// Null when m_id has no tuning entry. IsTargetable checks for that, but entering Active reads
    /// tuning.num directly.
    /// </summary>
    public ActiveAbilityTuning tuning { get { return (TuningManager.Instance.activeAbilityTuning.ContainsKey(m_id) ? TuningManager.Instance.activeAbilityTuning[m_id] : null); } }

    public float CoolDown { get { return LocalPlayer.Instance.team[m_slot].active.coolDown; } }

    public delegate void OnActivate(float a_duration);
    public delegate void OnDeactivate();
    public delegate void AbilityStatusChanged(ActiveStatus a_status);

    public delegate void TargetableAbilityTouched(Vector3 a_point);

    public void AddCooldownBonus(float a_cooldownBonus) {
        // A bonus given outside Cooldown is dropped, and any pending bonus is also cleared on
        // entering Cooldown.
        if (m_status == ActiveStatus.Cooldown) {
            m_cooldownBonus += a_cooldownBonus;
        }
    }

    public float Duration {
        get {
            // Touch abilities use the tuned duration. Others scale the survivor's duration by the
            // manager bonus; for example, 8 s with a 0.25 bonus gives 10 s.
            return (IsTargetable ? tuning.duration : LocalPlayer.Instance.team[m_slot].active.duration * (1f + ActiveAbilitiesManager.Instance.GetActiveDurationBonus()));
        }
    }

    public long LastUsed {
        get {
            return LocalPlayer.Instance.team[m_slot].active.lastUsed;
        }
    }

    public float CurrentValue {
        get {
            return LocalPlayer.Instance.team[m_slot].active.current;
        }
    }

    public bool IsTargetable {
        get {
            return tuning != null && tuning.UseTouch;
        }
    }

    public bool ShouldFire {
        get {
            return IsTargetable && m_canFire;
        }
    }

    public int TargetRemaining() {
        return m_targets;
    }

    public event TargetableAbilityTouched OnActiveTouch;
    public void TargetAcquired(Vector3 a_point) {
        Debug.Log("TargetAcquired: " + a_point);
        // The touch event only goes out while targets remain, but the count drops on every call.
        // Once it reaches 0 or below, the ability goes to Cooldown, and no leftover bombs fire
        // because TargetRemaining is then not positive.
        if (m_targets > 0 && OnActiveTouch != null) {
            OnActiveTouch(a_point);
        }

        m_targets--;

        if (m_targets <= 0) {
            SwitchState(ActiveStatus.Cooldown);
        }
    }

    public event AbilityStatusChanged OnActiveChanged;
    public event OnActivate OnAbilityActive;
    public event OnDeactivate OnAbilityDeactivate;

    public void Init(int a_slot, string a_id) {
        m_slot = a_slot;
        m_id = a_id;

        StageManager.Instance.m_data.OnEnterStage += OnEnterStage;
        StageManager.Instance.m_data.OnExitStage += OnExitStage;

        SwitchState(CooldownRemaining() > 0 ? ActiveStatus.Cooldown : ActiveStatus.Ready);
    }

    public ActiveStatus GetStatus() {
        return m_status;
    }

    private float CooldownRemaining() {
        long now = Playground.App.Manager.ServerNowUtc;
        // Cooldown and duration are truncated to whole seconds before being scaled by 1000 to
        // match the timestamps, so 2.5 s counts as 2000.
        long cd = (long)CoolDown * 1000;
        long du = (long)Duration * 1000;

        // Cooldown ends cooldown plus duration after LastUsed. For example, cooldown 30, duration
        // 10 and a last use 15000 before now give (−15000 + 40000) / 1000 = 25 s; the result is
        // never below 0.
        return Mathf.Max(0, (LastUsed + cd + du - now) / 1000f);
    }

    public float Timer01() {
        // Fraction of the current phase left: m_counter divided by the phase length set by
        // InitTimer.
        return Mathf.Clamp01(m_counter / m_duration);
    }

    public float TimeRemaining() {
        if (m_status == ActiveStatus.Cooldown) {
            CooldownRemaining();
        }
        
        return Mathf.Max(0, m_counter);
    }

    private void InitTimer(float a_counter, float a_duration) {
        m_counter = a_counter;
        m_duration = a_duration;
    }

    public void UpdateTimer(float a_deltaTime) {
        // During Cooldown any pending bonus is spent in one step; for example, a 5 s bonus drops a
        // 12 s counter to 7 s minus this frame's delta.
        m_counter -= a_deltaTime;

        if (m_cooldownBonus > 0 && m_status == ActiveStatus.Cooldown) {
            m_counter -= m_cooldownBonus;
            m_cooldownBonus = 0;
        }

        if (m_counter <= 0 && m_status == ActiveStatus.Active) {
            SwitchState(ActiveStatus.Cooldown);
        }
        else if (m_status == ActiveStatus.Cooldown && TimeRemaining() <= 0) {
            SwitchState(ActiveStatus.Ready);
        }
    }

    public void Activate() {
        SwitchState(ActiveStatus.Active);
    }    

    public void DeActivate() {
        SwitchState(ActiveStatus.Cooldown);
    }

    private void SwitchState(ActiveStatus a_status) {
        // Re-entering the current status does nothing and raises no events.
        if (m_status == a_status) {
            return;
        }

        m_status = a_status;

        switch (a_status) {
            case ActiveStatus.Active:
                // Active counts down from Duration and gets tuning.num targets, so this id must
                // have a tuning entry.
                InitTimer(Duration, Duration);
                m_targets = tuning.num;
                if (OnAbilityActive != null) {
                    OnAbilityActive(m_duration);
                }
                break;
            case ActiveStatus.Cooldown:
                // Cooldown resumes from server time rather than restarting at the full cooldown.
                // m_duration is set to the full cooldown so Timer01 gives the fraction left.
                InitTimer(CooldownRemaining(), CoolDown);
                m_cooldownBonus = 0f;
                if (OnAbilityDeactivate != null) {
                    OnAbilityDeactivate();
                }
                ActiveAbilitiesManager.Instance.ActiveAbilityFinished(m_slot);
                break;
            case ActiveStatus.Ready:
                break;
        }

        // Raised after the per-status work, once for every real change of status.
        if (OnActiveChanged != null) {
            OnActiveChanged(m_status);
        }
    }

    public void OnEnterStage(float a_transitionTime) {
        m_canFire = true;
    }

    public void OnExitStage(float a_transitionTime) {
        m_canFire = false;
    }

    public void ResetCooldown() {
        // Adds the whole remaining time as a bonus, so the next UpdateTimer ends the cooldown. It
        // has no effect outside Cooldown.
        AddCooldownBonus(CooldownRemaining());
    }
}
