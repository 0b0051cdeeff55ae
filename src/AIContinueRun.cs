using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Waits out the pre-stage transition, then starts the next stage by itself while AI and auto plus
/// are both on.
/// </summary>
public class AIContinueRun : MonoBehaviour
{
    //members
    AIController m_aiController;

    //configuration
    bool m_autoContinueRun = true;
    /// <summary>
    /// Lower bound in seconds on the wait before the next stage starts, even when the transition is
    /// shorter.
    /// </summary>
    public float m_minWaitTime = 5.0f;

    public bool IsAutoProgressActive { get { return m_autoContinueRun; } }

    public event AutoProgressStatusChanged OnAutoProgressStatusChanged;
    public delegate void AutoProgressStatusChanged( bool a_isProgressEnabled );

    //---------------------------------------------------------------------

    private void OnEnable()
    {
        if ( m_aiController == null )
        {
            m_aiController = GetComponent<AIController>();
        }

        StageManager.Instance.m_data.OnEnterPreStage += OnEnterPreStage;
    }

    //---------------------------------------------------------------------

    private void OnDestroy()
    {
        if ( StageManager.Instance != null )
        {
            StageManager.Instance.m_data.OnEnterPreStage -= OnEnterPreStage;
        }
    }

    //---------------------------------------------------------------------
    #region CONTINUERUN

    public void ToggleAutoProgress()
    {
        m_autoContinueRun = !m_autoContinueRun;

        if( OnAutoProgressStatusChanged != null )
        {
            OnAutoProgressStatusChanged( m_autoContinueRun );
        }
    }

    //---------------------------------------------------------------------

    public void OnEnterPreStage( float a_transitionTime )
    {
        // All three must hold when the pre-stage starts, or no continue is scheduled for this
        // stage.
        if( m_aiController.IsAIActive 
            && m_autoContinueRun 
            && AIManager.Instance.AutoPlayPlusActive )
        {
            StartCoroutine( DelayContinue( a_transitionTime ) );
        }
    }

    //---------------------------------------------------------------------

    IEnumerator DelayContinue( float a_transitionTime )
    {
        float delay = a_transitionTime;

        //if our delay is slower than our minWaitTime, continue the run after the minWaitTime
        if( delay < m_minWaitTime )
        {
            delay = m_minWaitTime;
        }

        Debug.Log( "AI: CONTINUE RUN waiting " + delay + " seconds" );

        yield return new WaitForSeconds( delay );

        // The stage has started meanwhile; nothing is left to continue.
        if ( !StageManager.Instance.m_data.IsPreStage )
        {
            yield break;
        }

        //bail out if the aicontoller is no longer active or we cancled the automode while waiting
        if ( m_aiController.IsAIActive
            && m_autoContinueRun
            && !OpenFrontEndScreen.Instance.HasActivePopup )
        {
            Debug.Log( "AI: Request CONTINUE RUN" );

            StageManager.Instance.StartNextStage();
        }
        else
        {
            Debug.Log( "AI: Auto Progress was cancelled" );
            // Retries with the same delay while the pre-stage lasts, so a continue blocked by a
            // popup or by AI or auto progress being off goes ahead once they clear.
            StartCoroutine( DelayContinue( a_transitionTime ) );
        }
        

    }

    #endregion
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
}
