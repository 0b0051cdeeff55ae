/*
 * Requests CMS packages of named raw-byte assets and hands the server's reply to a callback given
 * per request. Update notices for packages go to the registered IAssetsDelegates instead.
 * RequestPackage passes its ReqPackageDel to Manager.Send as the callback object. OnReceive and
 * OnError both cast their callback object to ReqPackageDel for the types they handle. The delegate
 * therefore gets either the decoded response or null package and null assets together with the
 * error. This protocol covers types 701 to 800.
 */
using System.Collections.Generic;
using Playground.Transport;
using Playground.Utils;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol
{
    /// <summary>
    /// The implementation of assets protocol: CMS packages, each a set of named assets held as raw
    /// bytes; package changes go to the registered IAssetsDelegates.
    /// </summary>
    public class Assets : Notifier<IAssetsDelegate>, IProtocol, IManagerDelegate
    {
        /// <summary>
        /// A callback may receive null assets both on failure and on a response that lacks its map
        /// field, so it should check err and null before it uses assets.
        /// </summary>
        public delegate void ReqPackageDel(string package, Dictionary<string, byte[]> assets, Error err);

        private Manager mTransManager;

        public Assets(Manager mgr)
        {
            mTransManager = mgr;
            mTransManager.Register(this);
        }

        /// <summary>
        /// Every asset of the package, by asset name.
        /// </summary>
        public void RequestPackage(string package, ReqPackageDel del)
        {
            var req = new ReqAssetsPackage(package);
            // The cast back in OnReceive and OnError means the object passed as del must be a
            // ReqPackageDel or null.
            mTransManager.Send((int)CommType.REQ_ASSETS_PACKAGE, req, del, false);
        }

        public bool OnReceive(int type, byte[] data, int offset, object callbackArgs)
        {
            if (!IsCommType(type))
            {
                return false;
            }

            var proto = new TCompactProtocol(new TMemoryBuffer(data, offset));
            var handled = true;
            switch ((CommType)type)
            {
                case CommType.RSP_ASSETS_PACKAGE:
                    {
                        var rsp = TMemoryBuffer.DeSerialize<RspAssetsPackage>(proto);
                        // With a null callback the reply is still decoded and then dropped; it is
                        // not passed to the delegates.
                        if (callbackArgs != null)
                        {
                            ((ReqPackageDel)callbackArgs)(rsp.Package, rsp.Assets, rsp.Result);
                        }
                    }

                    break;
                case CommType.MSG_ASSETS_PACKAGE_UPDATE:
                    {
                        var msg = TMemoryBuffer.DeSerialize<MsgAssetsPackageUpdate>(proto);
                        // The package update carries only the package name; a delegate that wants
                        // the new contents has to call RequestPackage itself.
                        Notify(d => d.OnPackageUpdate(msg.Package));
                    }

                    break;
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        public void OnError(int type, object cb, Error err)
        {
            if (!IsCommType(type) || cb == null)
            {
                return;
            }

            switch ((CommType)type)
            {
                // A failed request calls the delegate with null package and null assets, so the
                // callback cannot learn from its arguments which package failed.
                case CommType.REQ_ASSETS_PACKAGE:
                    ((ReqPackageDel)cb)(null, null, err);
                    break;
                // Only the request type has an error path. Any other type in the range is just
                // logged, and its callback is not called.
                default:
                    UnityEngine.Debug.Log("Unhandled AssetsProtocol Error: " + (CommType)type);
                    break;
            }
        }

        /// <summary>
        /// Range check for 701 to 800. For example 800 passes and 801 fails.
        /// </summary>
        private static bool IsCommType(int commType)
        {
            return (commType >= 701)
            && (commType < 801);
        }
    }
}
