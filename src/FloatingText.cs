/*
 * Shows an animated text label that destroys itself when its animation clip ends; SetText sets its
 * text and colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    public Animator animator;

    private TextMeshProUGUI damageText;

    // Start is called before the first frame update
    private void Start()
    {
        transform.SetAsFirstSibling();

        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        // Lifetime equals the length of the clip on layer 0 at Start; if no clip is playing there,
        // clipInfo is empty and this throws.
        Destroy(gameObject, clipInfo[0].clip.length);
        damageText = animator.GetComponent<TextMeshProUGUI>();
    }

    public void SetText(string text)
    {
        SetText( text, Color.white );
    }

    public void SetText( string text, Color col )
    {
        // Fetched here rather than from damageText, so SetText works even before Start runs.
        TextMeshProUGUI textMeshPro = animator.GetComponent<TextMeshProUGUI>();
        textMeshPro.text = text;
        textMeshPro.color = col;
    }
}
