using UnityEngine;
using UnityEngine.UI;

public class CBuildVersionToText : MonoBehaviour
{
    public Text versionToText;
    // Start is called before the first frame update
    void Start()
    {
        // Prefixes the build version, so "1.2" is shown as "v.1.2".
        versionToText.text = "v." + Application.version;
    }
}
