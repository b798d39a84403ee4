/*
 * Holds one level element's settings and turns them into visuals. Level fills the public fields,
 * then Init builds either a TextMesh or a copy of ShapeTemplate with a drop shadow, colours it
 * from the palette, and places it at CurrentHeight − Height − 6. Update does nothing until Init
 * has set the initialized flag. After that it moves the element by RollingBackground.Speed each
 * frame and animates it by type: horizontal tweens for moving blocks and coins, spin for rotating
 * blocks, an orbit for pivot blocks and an alpha pulse for warnings. Init and Update share motion
 * state through timer, initialPosition, deltaPosition, duration and changeDirection.
 */
using System;
using UnityEngine;
public class LevelElement : MonoBehaviour
{
    /// <summary>
    /// Init maps these to AnimationManager curves; any other value falls back to linear.
    /// </summary>
    public enum MovementType
    {
        Linear = 0,
        Ease,
        Elastic,
        Bounce,
        Back
    };

    /// <summary>
    /// XML TYPE values are matched against these names. TypeCount reaches Init's default branch,
    /// which builds nothing.
    /// </summary>
    public enum ElementType
    {
        Text                    = 0,
        StaticBlock,
        MovingBlock,
        StaticKicker,
        CustomBlock,
        RotatingBlock,
        PivotRotatingBlock,
        Ditch,
        Warning,
        SlowDown,
        Coin,
        TypeCount
    };

    public Font FontTemplate;
    public TextMesh TextTemplate;
    public GameObject ShapeTemplate;

    public ElementType Type;
    public MovementType Movement;
    public string Text=string.Empty;
    public float Height;
    /// <summary>
    /// Speed has three uses: it sets Duration (Speed × 50 timer units per full sweep) for movers,
    /// degrees per frame for spinning, and radians per timer unit for the pivot orbit.
    /// </summary>
    public float Speed=1;
    public float Position;
    /// <summary>
    /// Period's meaning depends on Type: the starting fraction of the sweep for MovingBlock, the
    /// starting z angle in degrees for RotatingBlock, and the starting orbit angle in degrees for
    /// PivotRotatingBlock.
    /// </summary>
    public float Period;
    public float Duration;
    public float Radius;
    public bool Rotating=false;
    public bool ClockWise=true;
    public bool NoShadow=false;
    public string TextAlign="left";
    public string TextColor="current";
    public int ElementColor=MainLogic.ChallengeData != null ? MainLogic.ChallengeData.DefaultColor : 20;
    public Vector2 Scale=Vector2.one;
    /// <summary>
    /// The (from, to) x range of a moving block's sweep. Warning forces it to (0, 1) and uses it as
    /// an alpha range.
    /// </summary>
    public Vector2 Params=new Vector2(-1, 1);
    public Sprite Texture;

    private float INCREMENT=1;
    /// <summary>
    /// Chooses which end the next leg starts from; Update flips it after each leg.
    /// </summary>
    private bool changeDirection=true;
    private bool initialized=false;
    private SpriteRenderer m_renderer;
    private SpriteRenderer m_shadowRenderer;


    private float timer=0;
    private float initialPosition;
    private float deltaPosition;
    private float duration;
    private Vector3 m_PivotPosition;
    private bool m_bWhiteElements=false;
    private AnimationManager.AnimationType animationType=AnimationManager.AnimationType.LinearIO;
    /// <summary>
    /// Shadows are shifted right and down, and by -0.5 on z, from the shape they copy.
    /// </summary>
    private static Vector3 SHADOW_OFFSET = new Vector3(0.07f, -0.07f, -0.5f);
    private static float SHADOW_ALPHA = 0.3f;
    /// <summary>
    /// Shape sprites are drawn at 0.3 × Scale unless a Texture replaces the sprite.
    /// </summary>
    private const float SCALE_MULTIPLIER = 0.3f;
    /// <summary>
    /// Copies only the fields needed for text and static placement; every other field keeps this
    /// instance's own value.
    /// </summary>
    public void CopyFrom(LevelElement other)
    {
        TextTemplate = other.TextTemplate;
        Type = other.Type;
        Text = other.Text;
        Height = other.Height;
        Scale = other.Scale;
        Position = other.Position;
        TextAlign = other.TextAlign;
        NoShadow = other.NoShadow;
    }

    /// <summary>
    /// Init sets ElementColor as the field's initializer does: the challenge's DefaultColor, or 20
    /// with no challenge. This replaces any COLOR value given in the XML.
    /// </summary>
    public void Init()
    {
        if (SkinManager.HasVar("WHITE_LEVEL_ELEMENTS")
                  && Boolean.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS")))
       {
            m_bWhiteElements = true;
       }

        ElementColor = MainLogic.ChallengeData != null ? MainLogic.ChallengeData.DefaultColor : 20;
        float position = Position;
        float rotation = 0;
        // A Speed of 2 gives a Duration of 100 timer units for a full sweep.
        Duration = Speed*50;

        switch (Movement)
        {
            case MovementType.Linear:
            default:
                animationType = AnimationManager.AnimationType.LinearIO;
                break;
            case MovementType.Ease:
                animationType = AnimationManager.AnimationType.EaseIO;
                break;
            case MovementType.Elastic:
                animationType = AnimationManager.AnimationType.ElasticEaseIO;
                break;
            case MovementType.Bounce:
                animationType = AnimationManager.AnimationType.BounceEaseO;
                break;
            case MovementType.Back:
                animationType = AnimationManager.AnimationType.BackEaseIO;
                break;
        }

        switch(Type)
        {
            case ElementType.Text:
                TextMesh text = Instantiate(TextTemplate) as TextMesh;
                text.text = Text;
                // A Scale.x of 30 gives a font size of 72. Position is then reset from the
                // alignment, so an XML POSITION has no effect on text.
                text.fontSize = (int)(Scale[0]*2.4f);
                text.transform.localScale *= 0.5f;
                text.offsetZ = -20;
                text.anchor = TextAlign.Equals("left") ? TextAnchor.MiddleLeft : TextAlign.Equals("right") ? TextAnchor.MiddleRight : TextAnchor.MiddleCenter;
                text.alignment = TextAlign.Equals("left") ? TextAlignment.Left : TextAlign.Equals("right") ? TextAlignment.Right : TextAlignment.Center;
                Position = TextAlign.Equals("left") ? -1.8f : TextAlign.Equals("right") ? 1.8f : 0;
                // Text and shapes both sit at y = CurrentHeight − Height − 6, so an element's
                // screen place depends on when Init runs.
                text.transform.position = new Vector3(Position, MainLogic.CurrentHeight-Height-6f, 1);
                text.transform.parent = transform;
                text.font = FontTemplate;
                // ElementColor indexes ConstantManager.COLORS; the alpha is forced to 1 on the
                // next lines.
                text.color = m_bWhiteElements ? Color.white : ConstantManager.COLORS[ElementColor];
                Color c = text.color;
                c.a = 1;
                text.color = c;
                // Sorting order 98 draws text below shadows (99) and blocks (100).
                text.renderer.sortingOrder = 98;
                break;
            case ElementType.Warning:
                // Params become an alpha range of 0 to 1 that Update pulses. duration stays 0, so
                // the first Update starts the cycle, fading in from 0.
                Params[0]=0;
                Params[1]=1;
                goto case ElementType.StaticBlock;
            case ElementType.MovingBlock:
                // Example with Params (-1, 1), Period 0.5 and Duration 100: position is 0,
                // deltaPosition is 1 and duration is 50. The first leg therefore moves at
                // full-sweep speed, and changeDirection is false, so the next leg starts from
                // Params[1]. Mathf.Lerp clamps Period to 0..1.
                position = Mathf.Lerp(Params[0],Params[1],Period);
                changeDirection = Params[0]-Params[1]>0;
                timer=0;
                initialPosition = position;
                deltaPosition = Params[1]-position;
                duration = Mathf.Abs(Duration*(deltaPosition/(Params[1]-Params[0])));
                goto case ElementType.StaticBlock;
            case ElementType.RotatingBlock:
                rotation = Period;
                goto case ElementType.StaticBlock;
            case ElementType.SlowDown:
            case ElementType.Ditch:
            case ElementType.PivotRotatingBlock:
            case ElementType.StaticBlock:
            case ElementType.StaticKicker:
            case ElementType.CustomBlock:
            case ElementType.Coin:
                GameObject shape = Instantiate(ShapeTemplate) as GameObject;
                if (Type == ElementType.SlowDown) shape.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
                m_renderer = shape.GetComponent<SpriteRenderer>();
                // SlowDown and Coin draw at 1000, above everything else; other shapes draw at 100,
                // over their shadows at 99.
                m_renderer.sortingOrder = Type != ElementType.SlowDown && Type != ElementType.Coin ? 100 : 1000;
                // Kickers and ditches take the background palette BK_COLORS, SlowDown takes COLORS
                // at half alpha, and every other type takes COLORS.
                m_renderer.color = Type != ElementType.StaticKicker && Type != ElementType.Ditch ? Type != ElementType.SlowDown ? ConstantManager.COLORS[ElementColor] : new Color(ConstantManager.COLORS[ElementColor].r, ConstantManager.COLORS[ElementColor].g, ConstantManager.COLORS[ElementColor].b, 0.5f) : (ConstantManager.BK_COLORS[ElementColor]);

                if (m_bWhiteElements || Type == ElementType.Coin) m_renderer.color = Color.white;

                // Zeroing both positions before parenting puts the shape at the element's local
                // origin, so moving the element afterwards carries the shape with it.
                transform.position = Vector3.zero;
                m_renderer.transform.position = Vector3.zero;
                m_renderer.transform.parent = transform;
                m_renderer.transform.rotation = Quaternion.Euler(0,0, rotation);
                m_renderer.transform.localScale = Scale*SCALE_MULTIPLIER;

                if (Texture != null)
                {
                    if (SkinManager.HasTexture(Texture.texture.name))
                    {
                        m_renderer.sprite = SkinManager.GetTexture(Texture.texture.name).ToSprite();
                    }
                    else
                    {
                        m_renderer.sprite = Texture;
                    }
                    // A custom texture is drawn at Scale without the 0.3 multiplier. A skin
                    // texture with the same texture name takes precedence over it.
                    m_renderer.transform.localScale = Scale;
                }
                else
                if (SkinManager.HasTexture(m_renderer.sprite.texture.name))
                {
                    m_renderer.sprite = SkinManager.GetTexture(m_renderer.sprite.texture.name).ToSprite();
                }

                // Also stored as the orbit centre for PivotRotatingBlock.
                m_PivotPosition = new Vector3(position, MainLogic.CurrentHeight - Height-6f, 1);
                transform.position = m_PivotPosition;

                // Ditches and warnings get no shadow object.
                if (Type != ElementType.Ditch  && Type != ElementType.Warning) CreateShadow();
                break;
            default: break;
        }
        initialized = true;
    }


    private void CreateTextShadow(TextMesh original)
    {
        TextMesh text = Instantiate(TextTemplate) as TextMesh;
        text.text = Text;
        text.fontSize = (int)Scale[0]*3;
        text.transform.localScale *= 0.5f;
        text.offsetZ = -10;
        text.anchor = original.anchor;
        text.alignment = original.alignment;
        text.transform.position = new Vector3(Position, MainLogic.CurrentHeight-Height-6f, -1) + SHADOW_OFFSET;
        text.transform.parent = transform;
        text.font = FontTemplate;
        text.color = ConstantManager.SHADOW_COLOR;
        text.renderer.sortingOrder = 101;
    }

    private void CreateShadow()
    {
        // The shadow is a second copy of the same prefab, drawn at 99, just under its block.
        GameObject shadow = Instantiate(ShapeTemplate) as GameObject;
        m_shadowRenderer = shadow.GetComponent<SpriteRenderer>();
        m_shadowRenderer.sortingOrder = 99;
        m_shadowRenderer.color = Type == ElementType.SlowDown ? new Color(ConstantManager.SHADOW_COLOR.r,ConstantManager.SHADOW_COLOR.g,ConstantManager.SHADOW_COLOR.b,ConstantManager.SHADOW_COLOR.a*0.5f) : ConstantManager.SHADOW_COLOR;
        // SlowDown's shadow offset is ten times larger, (0.7, -0.7, -5), and its shadow has half
        // the usual alpha.
        m_shadowRenderer.transform.position = m_renderer.transform.position + SHADOW_OFFSET*(Type == ElementType.SlowDown ? 10 : 1);
        m_shadowRenderer.transform.rotation = m_renderer.transform.rotation;
        m_shadowRenderer.transform.parent = transform;
        m_shadowRenderer.transform.localScale = m_renderer.transform.localScale;
        // Kicker and NoShadow shadows still exist but stay hidden, because Update writes to the
        // shadow renderer.
        if (Type == ElementType.StaticKicker || NoShadow) m_shadowRenderer.enabled = false;
        if (Texture != null)
        {
            m_shadowRenderer.sprite = Texture;
        }
        // Disabling the shadow's collider leaves the main shape as the only one that collides.
        shadow.collider2D.enabled = false;
    }

    public void Update()
    {
        if (PopupManager.IsShowing()) return;
        if (!initialized) return;
        // Scrolling is applied before the type switch; movers then overwrite x (tween) or both x
        // and y (orbit).
        transform.position += RollingBackground.Speed;
        switch (Type)
        {
            case ElementType.Coin:
                // Coins spin 2 degrees about y each frame, then sweep like moving blocks.
                m_renderer.transform.rotation = m_shadowRenderer.transform.rotation = Quaternion.Euler(0, m_renderer.transform.rotation.eulerAngles.y + 2, 0);
                goto case ElementType.MovingBlock;
            case ElementType.MovingBlock:
                // Clamp01(smoothDeltaTime × 60) adds about 1 per frame at 60 fps and never more
                // than 1, so a slow frame cannot skip ahead.
                timer += Mathf.Clamp01(Time.smoothDeltaTime*60);

                // After the first leg, each leg spans the full range. With Params (-1, 1) and
                // changeDirection false, the next leg starts at 1 with a delta of -2 over
                // Duration, then changeDirection flips.
                if (timer >= duration)
                {
                    timer=0;
                    initialPosition = changeDirection ? Params[0] : Params[1];
                    deltaPosition = changeDirection ? Params[1]-Params[0] : Params[0]-Params[1];
                    duration = Duration;
                    changeDirection = !changeDirection;
                }

                // Tween(time, start, change, duration, curve) gives the new x; y and z keep their
                // scrolled values.
                transform.position = new Vector3((AnimationManager.Tween(timer, initialPosition, deltaPosition, duration, animationType)), transform.position.y, transform.position.z);
                // Rotating adds Speed degrees of z spin per frame, negative when ClockWise.
                if (Rotating) m_renderer.transform.rotation = m_shadowRenderer.transform.rotation = Quaternion.Euler(0, 0, m_renderer.transform.rotation.eulerAngles.z + Speed*(ClockWise ? -1 : 1));
            break;
            case ElementType.RotatingBlock:
                m_renderer.transform.rotation = m_shadowRenderer.transform.rotation = Quaternion.Euler(0, 0, m_renderer.transform.rotation.eulerAngles.z + Speed);
            break;
            case ElementType.PivotRotatingBlock:
                // The pivot scrolls with the element, so the orbit centre follows the level.
                m_PivotPosition += RollingBackground.Speed;
                timer += (ClockWise ? 1 : -1) * Mathf.Clamp01(Time.smoothDeltaTime*60);
                // Example: Period 90 and timer 0 put the block at (Position + Radius, pivot y). As
                // timer grows, which it does when ClockWise is set, the block moves down toward
                // (Position, pivot y − Radius), which is clockwise.
                transform.position = new Vector3(Position + Radius*Mathf.Sin(Speed*timer+Period*Mathf.Deg2Rad), m_PivotPosition.y + Radius*Mathf.Cos(Speed*timer+Period*Mathf.Deg2Rad), transform.position.z);
            break;
            case ElementType.Warning:
                timer += Mathf.Clamp01(Time.smoothDeltaTime*60);

                if (timer >= duration)
                {
                    timer=0;
                    initialPosition = changeDirection ? Params[0] : Params[1];
                    deltaPosition = changeDirection ? Params[1]-Params[0] : Params[0]-Params[1];
                    duration = Duration;
                    changeDirection = !changeDirection;
                }
                Color c = m_renderer.color;
                // The same leg logic as the movers drives alpha back and forth between 0 and 1.
                m_renderer.color = new Color(c.r,c.g,c.b, AnimationManager.Tween(timer, initialPosition, deltaPosition, duration, animationType));
            break;
            default: break;
        }
    }

    /// <summary>
    /// Level polls this so that Init runs once per element.
    /// </summary>
    public bool IsInitialized()
    {
        return initialized;
    }

    public override string ToString()
    {
        return "LEVELELEMENT(" + Height + ", " + Type + ", " + TextTemplate + ")";
    }
}
