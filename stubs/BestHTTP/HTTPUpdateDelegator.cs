// Stand-in for BestHTTP (BestHTTP.HTTPUpdateDelegator): the hidden DontDestroyOnLoad behaviour whose Update raises
// the network callbacks on the main thread.
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
