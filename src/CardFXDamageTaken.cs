using DG.Tweening;
using SynoNix;
using TMPro;

// Animate a damage text to indicate that the card has received damage. It can be played multiple times on the same card.

public class CardFXDamageTaken : UnityEngine.MonoBehaviour
{
    private TextMeshPro damageText;
    public float DamageTextInitialScale = 0.1f;
    public float TweeningDuration = 1f;

    private void Awake()
    {
        // This requires a TextMeshPro on the same GameObject; Awake fails without one.
        damageText = GetComponent<TextMeshPro>();

        // Set the initial size of the damage text, so it can animate until it's final size.
        damageText.transform.localScale = new UnityEngine.Vector3(DamageTextInitialScale, DamageTextInitialScale, DamageTextInitialScale);

        // Make the damage text pop by suddenly scaling from small to big.
        DG.Tweening.ShortcutExtensions.DOScale(damageText.transform, 1f, TweeningDuration);
    }
}
