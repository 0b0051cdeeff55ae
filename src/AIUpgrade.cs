/*
 * Buys team gun upgrades from the server when auto play plus is active, either on the stage's
 * show-upgrades event or when AIController calls StartSurvivorUpgrade directly. Each upgraded
 * entry in the server reply is passed to every StatUIScript in the scene so the stat displays
 * refresh.
 */
using MsgPack;
using UnityEngine;

public class AIUpgrade : MonoBehaviour
{
    private void OnDestroy()
    {
        // StageManager may already be gone during teardown, so unsubscribing is skipped then.
        if ( StageManager.Instance )
        {
            StageManager.Instance.m_data.OnShowUpgrades -= OnShowUpgrades;
        }
    }

    //---------------------------------------------------------------------

    private void Awake()
    {
        StageManager.Instance.m_data.OnShowUpgrades += OnShowUpgrades;
    }

    //---------------------------------------------------------------------

    public void OnShowUpgrades( float a_transitionTime )
    {
        if ( AIManager.Instance.AutoPlayPlusActive )
        {
            StartSurvivorUpgrade();
        }
    }

    //---------------------------------------------------------------------

    public void StartSurvivorUpgrade()
    {
        Debug.Log( "Auto plus purchasing team gun upgrades" );

        var reqData = new MessagePackObjectDictionary();
        reqData.Add( "all", "all" );

        ConnectionManager.Instance.Request( "upgradeSurvivorGunLevel", reqData, ( response ) =>
        {
            // A failed response, or a reply without a results list, changes nothing locally.
            if ( response.GetSuccess() )
            {
                MessagePackObjectDictionary responseData = response.GetData().AsDictionary();
                Debug.Log( "upgraded: " + responseData.PrettyPrint() );

                if( responseData.ContainsKey( "results" ) )
                {
                    if ( responseData[ "results" ].IsList )
                    {
                        var results = responseData[ "results" ].AsList();

                        // Found once per reply, then each result string goes to each of them; for
                        // example, two results and three stat scripts give six TeamUpdated calls.
                        var statScripts = FindObjectsOfType<StatUIScript>();

                        foreach ( var result in results )
                        {
                            Debug.Log( "upgraded: " + result.AsString() );

                            foreach ( var statScript in statScripts )
                            {
                                statScript.TeamUpdated( result.AsString() );
                            }
                        }
                    } //end results list
                } //end has results
            }
        } );

    }

    //---------------------------------------------------------------------

}
