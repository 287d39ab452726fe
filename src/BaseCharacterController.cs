using UnityEngine;

/// <summary>
/// The endless ball: rolls right once the run starts, jumps (higher while held), turns giant or
/// small at the transformers, and dies on any other obstacle while small.
/// </summary>
public class BaseCharacterController : MonoBehaviour
{
    public static float distanceTraveled;
    public static BaseCharacterController Instance;

    public float rollSpeed = 6f;
    public float jumpVelocity = 9f;
    public float maxHoldTime = 0.25f;
    public LayerMask groundLayer;

    public bool GiantState { get; private set; }

    Rigidbody2D body;
    CircleCollider2D circle;
    SpriteRenderer render;
    Sprite smallSprite;
    Sprite giantSprite;
    Vector3 startPosition;
    bool started;
    bool holding;
    float holdTime;

    void Awake()
    {
        Instance = this;
        body = GetComponent<Rigidbody2D>();
        circle = GetComponent<CircleCollider2D>();
        render = GetComponent<SpriteRenderer>();
        startPosition = transform.position;
    }

    /// <summary>
    /// Back at the start: small, alive, shown, standing, distance 0.
    /// </summary>
    public void Reset()
    {
        started = false;
        holding = false;
        gameObject.SetActive(true);
        transform.position = startPosition;
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        SetGiant(false);
        distanceTraveled = 0;
    }

    public void StartGame()
    {
        started = true;
    }

    public void SetSprite(Sprite small, Sprite giant)
    {
        smallSprite = small;
        giantSprite = giant;
        render.sprite = small;
    }

    void SetGiant(bool giant)
    {
        GiantState = giant;
        render.sprite = giant ? giantSprite : smallSprite;
    }

    bool CanControl()
    {
        return started && GameController.Instance.gameStarted && GameController.Instance.canControl;
    }

    bool IsGrounded()
    {
        return Physics2D.Raycast(transform.position, Vector2.down, circle.bounds.size.y / 2 + 0.1f, groundLayer).collider != null;
    }

    /// <summary>
    /// Steady roll while the run goes on; standing still otherwise (tutorial, pause).
    /// </summary>
    void FixedUpdate()
    {
        body.velocity = new Vector2(CanControl() ? rollSpeed : 0, body.velocity.y);
    }

    void Update()
    {
        distanceTraveled = transform.position.x - startPosition.x;
    }

    public void MainActionStart()
    {
        if (!CanControl() || !IsGrounded())
        {
            return;
        }
        body.velocity = new Vector2(body.velocity.x, jumpVelocity);
        holding = true;
        holdTime = 0;
        GameSceneController.Instance.JumpParticle(transform.position - new Vector3(0, circle.bounds.size.y / 2));
    }

    /// <summary>
    /// While held and rising, keeps the jump speed up to maxHoldTime.
    /// </summary>
    public void MainActionOngoing()
    {
        if (holding && body.velocity.y > 0 && holdTime < maxHoldTime)
        {
            holdTime += Time.deltaTime;
            body.velocity = new Vector2(body.velocity.x, jumpVelocity);
        }
    }

    public void MainActionEnd()
    {
        holding = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Touch(other.gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Touch(collision.gameObject);
    }

    /// <summary>
    /// Transformers are GiantTransform obstacles; the one named NormalTransformer makes it small.
    /// </summary>
    void Touch(GameObject other)
    {
        BaseObstacle obstacle = other.GetComponent<BaseObstacle>();
        if (obstacle == null || obstacle is Coin)
        {
            return;
        }
        if (obstacle is GiantTransform)
        {
            SetGiant(other.name != "NormalTransformer");
        }
        else if (!GiantState)
        {
            Die();
        }
    }

    void Die()
    {
        gameObject.SetActive(false);
        GameSceneController.Instance.DestroyParticle(transform.position, render.color);
        GameSceneController.Instance.PlaySoundEndGame();
        if (GameController.currentPosX > DataManager.GetHightScore())
        {
            DataManager.SetHightScore(GameController.currentPosX);
        }
        GameSceneController.Instance.PrepareEndGame();
    }
}
