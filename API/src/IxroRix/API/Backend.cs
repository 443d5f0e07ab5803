/*
 * Fetches the game's version and maintenance status with a GET to the environment's base URL and
 * returns the deserialized reply.
 */
using IxroRix.Environments;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace IxroRix.API
{
    public class Backend : MonoBehaviour
    {
        public static async UniTask<GetVersionResponse> GetVersion()
        {
            return await RequestHandler.Request<GetVersionResponse>(Environment.VoxieApiUrl + "/public/v1/game/version", RequestMethod.GET);
        }
    }
}
