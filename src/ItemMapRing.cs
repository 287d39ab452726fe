/*
 * Awards a ring pass once the player crosses through this ring. On the first frame the player
 * stays in the trigger, the ring records which side the player is on. When that side's sign flips,
 * the ring turns grey, plays its sound, raises the pass-ring event and raises a status change
 * worth 500 score and no life. Leaving the trigger clears the recorded side, and a greyed ring
 * never scores again.
 */
using UnityEngine;

public class ItemMapRing : ItemMapInterface {
    public SpriteRenderer[] AllSpriteRender;

    private bool isChangeColor;
    private bool isFirstTouch;
    private float direct;

    public override void OnPlayerEnterEvent(GameObject player)
    {
        base.OnPlayerEnterEvent(player);
    }

    public override void OnPlayerStayEvent(GameObject player)
    {
        base.OnPlayerStayEvent(player);
        if (isChangeColor == false)
        {
            if (isFirstTouch == false)
            {
                direct=Mathf.Sign(GetSignCount(player));
                isFirstTouch = true;
            }
            else
            {
                if ((direct != Mathf.Sign(GetSignCount(player))) && isChangeColor == false)
                {
                    for (int i = 0; i < AllSpriteRender.Length; i++)
                    {
                        AllSpriteRender[i].color = Color.gray;
                    }
                    isChangeColor = true;
                    PlayMySound();

                    GameUtils.RaiseMessage(GameEvent.OnPlayerPassRingEvent.Instance);

                    GameEvent.OnPlayerStatusChange.Instance.LifeAdd = 0;
                    GameEvent.OnPlayerStatusChange.Instance.ScoreAdd = 500;
                    GameUtils.RaiseMessage(GameEvent.OnPlayerStatusChange.Instance);
                }
            }
        }
    }

    /// <summary>
    /// An unrotated ring compares x positions and any rotation compares y. For example, a player at
    /// x 3 with the ring at x 5 gives -2 (side -1), and moving to x 6 gives +1, which counts as a
    /// pass.
    /// </summary>
    private float GetSignCount(GameObject player)
    {
        if (transform.rotation == Quaternion.identity)
        {
            return (player.transform.position.x - transform.position.x);
        }
        else
        {
            return (player.transform.position.y - transform.position.y); ;
        }
    }

    /// <summary>
    /// Backing out of the trigger resets the first touch, so the side is measured again on the next
    /// entry.
    /// </summary>
    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag==GameConfig.TagManager.Player)
        {
            isFirstTouch = false;
        }
    }
}
