/*
 * Shows one product's preview sprite with a lock overlay, and animates the lock away when the
 * product is unlocked.
 */
using UnityEngine;
using Holoville.HOTween;

public class PurchasePreview : MonoBehaviour
{
    public GameObject lockObject;
    public Sprite unlockedSprite;
    public Sprite lockedSprite;
    private bool m_isUnlocking;

    void Start()
    {
    }

    void Update()
    {
        // While unlocking, the lock renderer is flipped on every second frame, which makes it
        // blink during the tween.
        if (m_isUnlocking && (Time.frameCount % 2 == 0))
        {
            bool lockEnabled = lockObject.renderer.enabled;
            lockObject.renderer.enabled = !lockEnabled;
        }
    }

    public void Lock()
    {
        lockObject.SetActive(true);
        // Undoes the upward move left by the relative unlock tween.
        lockObject.transform.localPosition = Vector3.zero;
        GetComponent<SpriteRenderer>().sprite = lockedSprite;
    }

    public void Unlock(float animationDuration = 0f)
    {
        if (animationDuration > 0f)
        {
            Sequence sequence = new Sequence();
            // Moves the lock 0.3 units up from its current position over the duration. The sprite
            // swaps and blinking starts 0.01 s in, and the lock is hidden when the move ends.
            sequence.Append(HOTween.To(lockObject.transform, animationDuration, new TweenParms().Prop("localPosition", new Vector3(0f, 0.3f, 0f), true).Ease(EaseType.EaseOutQuad)));
            sequence.InsertCallback(0.01f, () => { m_isUnlocking = true; GetComponent<SpriteRenderer>().sprite = unlockedSprite; });

            sequence.AppendCallback (() => { lockObject.SetActive(false); });

            sequence.Play();
        }
        else
        {
            lockObject.SetActive(false);
            GetComponent<SpriteRenderer>().sprite = unlockedSprite;
        }
    }
}
