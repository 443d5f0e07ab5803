/*
 * Shows the application version on a text element, adding -environment outside production and
 * -buildpath when one was loaded, e.g. 1.0-Staging-abc.
 */
using TMPro;
using UnityEngine;

public class VersionView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text text;

    void Start()
    {
        var versionText = Application.version ?? "";
        // If Environment has not woken yet, EnvironmentName is null, which never equals
        // "Production", so only a bare dash is appended.
        if(IxroRix.Environments.Environment.EnvironmentName != IxroRix.Environments.Environment.EnvironmentType.Production.ToString())
        {
            versionText += "-" + IxroRix.Environments.Environment.EnvironmentName;
        }
        if(!string.IsNullOrEmpty(IxroRix.Environments.BuildPath.Path))
        {
            versionText += "-" + IxroRix.Environments.BuildPath.Path;
        }
        text.text = versionText;
    }
}
