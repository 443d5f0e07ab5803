/*
 * Gates startup on a backend version check: the result either puts one of three messages in the
 * status text or loads the Launcher scene. The scene changes only when a response arrives, carries
 * no error and reports no maintenance.
 */
using IxroRix.API;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxroRix.Startup
{
    public class Startup : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text statusText;
        private const string somethingWentWrongMessage = "Something went wrong. Please try again later.";
        private const string errorMessage = "An error occured. Please try again later.";
        private const string maintenanceMessage = "The game is currently under maintenance. Please try again later.";
        private void Start()
        {
            // Forget runs the check without awaiting it, so Start returns before the backend
            // answers.
            CheckForMaintenance().Forget();
        }
        
        private async UniTask CheckForMaintenance()
        {
            Debug.Log("Checking for maintenance...");
            
            var versionResponse = await Backend.GetVersion();

            // A null response and an error response get different messages, and both stop before
            // the maintenance flag is read.
            if (versionResponse == null)
            {
                statusText.text = somethingWentWrongMessage;
                return;
            }
            if (versionResponse.ErrorResponse != null)
            {
                statusText.text = errorMessage;
                return;
            }
            
            Debug.Log($"Version={versionResponse.Version}, BetaVersion={versionResponse.BetaVersion}, InMaintenance={versionResponse.InMaintenance}");

            if (versionResponse.InMaintenance)
            {
                statusText.text = maintenanceMessage;
            }
            else
            {
                SceneManager.LoadScene("Launcher");
            }
        }
    }
}
