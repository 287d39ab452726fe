/*
 * Drives the player ball through 2D physics. Update runs only while the object is active and the
 * status is LIVE. Each frame it raycasts for ground and water, applies small-size buoyancy, and
 * turns arrow keys into moveValue and jumpValue through the same OnMove and OnJump methods other
 * callers use. It then applies movement, jumps and landing bounces from those values. Size sets
 * the sprite, collider radius, jump force and layer, and mySize sets every ray length. Gravity
 * scale 1 casts ground rays downward, while any other value casts them upward and scales jump
 * speed.
 */
using UnityEngine;
using DG.Tweening;

public class MainCharacterController : MonoBehaviour 
{
    public LayerMask SmallRingLayer;
    public PlayerStatus playerStatus;
    public PlayerSize playerSize;

    public static MainCharacterController Instance;
    [Header("Move Config")]
    public float maxAngularVelocity=500;
    public float MoveRightForceAdd=5;
    public float MoveRightForce=3;
    public float SmallJumpForce=12.5F;
    public float BigJumpForce=15;
    public float JumpOnWater=5;
    /// <summary>
    /// LoadSize overwrites JumpForce for either size, and OnJump overwrites it again for the small
    /// size.
    /// </summary>
    public float JumpForce=12.5F;
    public float PowerJumpForce=10;
    public float fricForce=100;
    /// <summary>
    /// Gap above the top of the ball where the water-surface ray begins.
    /// </summary>
    public float surfaceOffet=0.05F;

    [Header("Sprite Input")]
    public Sprite BigSizeSprite;
    public Sprite SmallSizeSprite;

    [Header("Input Config")]
    public SpriteRenderer mysr;
    public CircleCollider2D myCol;
    public Rigidbody2D myBody;
    public ConstantForce2D constanForce;

    private bool isGrounded;
    private bool isOnWater;

    private Vector3 mySize;

    private Collider2D colCheck;
    private Vector2 vectorCheck;
    private LayerMask check;
    private RaycastHit2D hit;

    /// <summary>
    /// Tag of the collider the last ground check hit, or null when airborne; OnJump gives a bonus
    /// on "Blue".
    /// </summary>
    private string groundedTag;

    void Awake()
    {
        Instance = this;

        if (myBody == null)
        {
            myBody = GetComponent<Rigidbody2D>();
        }

        if (myCol == null)
        {
            myCol = GetComponent<CircleCollider2D>();
        }

        if (mysr == null)
        {
            mysr = GetComponent<SpriteRenderer>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Read before LoadSize, which resizes the collider and takes mySize again.
        mySize = myCol.bounds.size;
        myBody.gravityScale = 1;
        playerStatus = PlayerStatus.LIVE;
        LoadSize();
    }
    public void Kill()
    {
        // Clears held input as well, so Update stops applying a move or jump.
        myBody.velocity = Vector2.zero;
        jumpValue = 0;
        moveValue = 0;
    }

    bool OnSurfaceWater()
    {
        // The ray starts just above the ball's top and looks up one ball height. Finding no water
        // there means the ball is at the surface.
        if (Physics2D.Raycast(transform.position + new Vector3(0, mySize.y / 2 + surfaceOffet, 0), Vector2.up, mySize.y, GamePlayManager.Instance.water_layers).collider == null)
        {
            Debug.Log("Surface");
            return true;
        }
        return false;
    }

    bool OnWater()
    {
        // The ball counts as in water only when no ground lies above within half a height plus
        // 0.1, but water does.
        if (Physics2D.Raycast(transform.position, Vector2.up, mySize.y / 2 + 0.1f, GamePlayManager.Instance.ground_layers).collider == null)
        {
            if (Physics2D.Raycast(transform.position, Vector2.up, mySize.y / 2 + 0.1f, GamePlayManager.Instance.water_layers).collider != null)
            {
                return true;
            }
        }

        return false;
    }

    bool OnGrouned(out string tagName)
    {
        if (playerSize == PlayerSize.SMALL)
        {
            // The small ball can also stand on colliders in SmallRingLayer.
            check = GamePlayManager.Instance.ground_layers + SmallRingLayer;
        }
        else
        {
            check = GamePlayManager.Instance.ground_layers;
        }

        if (myBody.gravityScale == 1)
        {
            vectorCheck = Vector2.down;
        }
        else
        {
            vectorCheck = Vector2.up;
        }

        // Up to three rays are cast, from the centre and then a third of the width to each side,
        // each reaching 0.1 past the collider edge. The first hit sets groundedTag, so a ball
        // overhanging a ledge still counts as grounded.
        if ((colCheck = Physics2D.Raycast(transform.position, vectorCheck, mySize.y / 2 + 0.1f, check).collider) != null)
        {
            tagName = colCheck.tag;
            return true;
        }

        if ((colCheck = Physics2D.Raycast(transform.position - new Vector3(mySize.x / 3, 0, 0), vectorCheck, mySize.y / 2 + 0.1f, check).collider) != null)
        {
            tagName = colCheck.tag;
            return true;
        }

        if ((colCheck = Physics2D.Raycast(transform.position + new Vector3(mySize.x / 3, 0, 0), vectorCheck, mySize.y / 2 + 0.1f, check).collider) != null)
        {
            tagName = colCheck.tag;
            return true;
        }

        tagName = null;
        return false;
    }

    /// <summary>
    /// Any value other than -1 checks the right side. The movement methods refuse to push when
    /// ground lies within 0.1 of that side.
    /// </summary>
    bool OnGroundSide(int direct)
    {
        if (direct == -1)//-1 =Left
        {
            if (Physics2D.Raycast(transform.position, Vector2.left, mySize.x / 2 + 0.1f, GamePlayManager.Instance.ground_layers).collider != null)
            {
                return true;
            }
        }
        else//right
        {
            if (Physics2D.Raycast(transform.position, Vector2.right, mySize.x / 2 + 0.1f, GamePlayManager.Instance.ground_layers).collider != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// moveValue holds -1, 0 or 1 for the held direction, and jumpValue is 1 while a jump is held.
    /// </summary>
    private int moveValue;
    private int jumpValue;

    private float jumpBonus;

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (playerStatus != PlayerStatus.LIVE)
        {
            return;
        }

        // Refreshed before input so the move and jump methods below use this frame's contact
        // state.
        isGrounded = OnGrouned(out groundedTag);
        isOnWater = OnWater();

        if (playerSize == PlayerSize.SMALL)
        {
            if (isOnWater)
            {
                // Below the surface, the water force pushes the small ball up. At the surface with
                // no jump held, upward motion stops and a lift of 10 holds it there.
                if (OnSurfaceWater() == false)
                {
                    constanForce.force = new Vector2(0, GamePlayManager.Instance.waterForce);
                }
                else if (jumpValue==0)
                {
                    if (myBody.velocity.y > 0)
                    {
                        myBody.velocity = new Vector2(myBody.velocity.x, 0);
                        constanForce.force = new Vector2(0, 10);
                    }
                }

                // Upward speed in water is capped at 7.
                if (myBody.velocity.y>7)
                {
                    myBody.velocity = new Vector2(myBody.velocity.x, 7);
                }
            }
            else
            {
                constanForce.force = Vector2.zero;
            }
        }

        #region PC CONTROL
        // Keys go through OnMoveDown and OnMoveUp, so the first direction held wins. The up arrow
        // calls OnJump on every frame it is held.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnMoveDown(-1);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            OnMoveDown(1);
        }

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            OnMoveUp(-1);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            OnMoveUp(1);
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            OnJump();
        }

        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            OnJumpUp();
        }
        #endregion

        #region GAMEPLAY EXECUTE
        if (moveValue == 1)
        {
            OnMoveRight();
        }

        if (moveValue == -1)
        {
            OnMoveLeft();
        }

        if (jumpValue == 1)
        {
            OnJump();
        }

        // With no input, a ball with no vertical speed loses its horizontal drift. A grounded ball
        // out of water falling faster than 5 bounces up at half speed, so -8 becomes +4.
        if (moveValue == 0 && jumpValue == 0)
        {
            if (myBody.velocity.y == 0)
            {
                if (myBody.velocity.x != 0)
                {
                    myBody.velocity =Vector2.zero;
                }
            }
            else
            {
                if (isGrounded&&isOnWater==false)
                {
                    if (myBody.velocity.y < -5)
                    {
                        myBody.velocity = new Vector2(myBody.velocity.x, -myBody.velocity.y / 2);
                    }
                }
            }
        }

        // Moving without jumping still gets the same landing bounce.
        if (moveValue != 0 && jumpValue == 0)
        {
            if (isGrounded&&isOnWater==false)
            {
                if (myBody.velocity.y < -5)
                {
                    myBody.velocity = new Vector2(myBody.velocity.x, -myBody.velocity.y / 2);
                }
            }
        }
        #endregion
    }

    public void OnMoveLeft()
    {
        if (OnGroundSide(-1))
        {
            return;
        }

        // After the push, horizontal speed is clamped to MoveRightForce (3 by default). In the air
        // the ball spins at maxAngularVelocity, positive here and negative in OnMoveRight.
        myBody.AddForce(new Vector2(-MoveRightForceAdd, 0));

        if (Mathf.Abs(myBody.velocity.x) > MoveRightForce)
        {
            myBody.velocity = new Vector2(-MoveRightForce, myBody.velocity.y);
        }

        if (!isGrounded)
        {
            myBody.angularVelocity = maxAngularVelocity;
        }
    }

    public void OnMoveRight()
    {
        if (OnGroundSide(1))
        {
            return;
        }

        myBody.AddForce(new Vector2(MoveRightForceAdd, 0));
        if (Mathf.Abs(myBody.velocity.x) > MoveRightForce)
        {
            myBody.velocity = new Vector2(MoveRightForce, myBody.velocity.y);
        }

        if (!isGrounded)
        {
            myBody.angularVelocity = -maxAngularVelocity;
        }
    }

    public void OnJump()
    {
        // The small ball jumps with JumpOnWater in water and SmallJumpForce on land; the big ball
        // keeps the force set by LoadSize.
        if (playerSize == PlayerSize.SMALL)
        {
            if (isOnWater)
            {
                JumpForce = JumpOnWater;
            }
            else
            {
                JumpForce = SmallJumpForce;
            }
        }

        // With jump power on, every call sets an upward constant force, which OnJumpUp clears.
        if (GamePlayManager.Instance.onJumpPower)
        {
            constanForce.force = new Vector2(0, PowerJumpForce);
        }

        if (isGrounded)
        {
            // On Blue ground, landing speed above 9 adds the excess as a bonus, capped at 5 and
            // then doubled. For example, landing at 12 gives a bonus of 3, so the small ball on
            // land jumps at (12.5 + 6) × gravityScale. At 20 the bonus caps at 5 and adds 10.
            if (groundedTag=="Blue")
            {
                if (Mathf.Abs(myBody.velocity.y)>9)
                {
                    jumpBonus = Mathf.Abs(myBody.velocity.y) - 9;
                    if (jumpBonus>5)
                    {
                        jumpBonus = 5;
                    }
                    Debug.Log("jumpBONUS=" + jumpBonus);
                }
                else
                {
                    jumpBonus = 0;
                }
            }
            else
            {
                jumpBonus = 0;
            }

            myBody.velocity = new Vector2(myBody.velocity.x, (JumpForce + jumpBonus *2) * myBody.gravityScale);
        }
    }

    public void OnMoveDown(int value)
    {
        // A second direction is ignored until the first one is released.
        if (moveValue==0)
        {
            moveValue = value;
        }
    }

    public void OnMoveUp(int value)
    {
        // Only releasing the held direction stops movement. Spin always stops, and in the air
        // horizontal speed drops to zero too.
        if (moveValue==value)
        {
            moveValue = 0;
            if (isGrounded)
            {
                myBody.angularVelocity = 0;
            }
            else
            {
                myBody.velocity = new Vector2(0, myBody.velocity.y);
                myBody.angularVelocity = 0;
            }
        }
    }

    public void OnJumpDown()
    {
        jumpValue = 1;
    }
    public void OnJumpUp()
    {
        jumpValue = 0;
        myBody.angularVelocity = 0;
        if (GamePlayManager.Instance.onJumpPower)
        {
            constanForce.force = Vector2.zero;
        }
    }

    public void Move(Vector2 force)
    {
        myBody.AddForce(force);
    }

    public void setStatus(PlayerStatus status)
    {
        playerStatus = status;
    }

    public void setSize(PlayerSize size)
    {
        // Returns early when the size is unchanged, so LoadSize runs only on an actual change.
        if (playerSize==size)
        {
            return;
        }

        playerSize = size;

        LoadSize();
    }

    public void LoadSize()
    {
        switch (playerSize)
        {
            case PlayerSize.BIG:
                mysr.sprite = BigSizeSprite;
                // The radius follows half the sprite's width, and mySize is read again so ray
                // lengths match the new size.
                myCol.radius = mysr.sprite.bounds.size.x / 2;
                mySize = myCol.bounds.size;
                JumpForce = BigJumpForce;
                gameObject.layer = LayerMask.NameToLayer("BigPlayer");
                break;
            case PlayerSize.SMALL:
                mysr.sprite = SmallSizeSprite;
                myCol.radius = mysr.sprite.bounds.size.x / 2;
                mySize = myCol.bounds.size;
                JumpForce = SmallJumpForce;
                // Clears leftover buoyancy or jump-power force when shrinking.
                constanForce.force = Vector2.zero;
                gameObject.layer = LayerMask.NameToLayer("SmallPlayer");
                break;
            default:
                break;
        }
    }

    public void setV(Vector2 v)
    {
        myBody.velocity = v;
    }
    public void setAV(float f)
    {
        myBody.angularVelocity = f;
    }

    public void setConstanForce(Vector2 force)
    {
        constanForce.force = force;
    }

    public void setGravityScale(float input)
    {
        myBody.gravityScale = input;
    }
}
