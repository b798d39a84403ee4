/*
 * Controls the player's ball, which stays pinned at its start height while the level scrolls past
 * it. Trigger hits from level elements launch it into a jump, slow its landing, drop it into a
 * ditch or end the run. Jumps are drawn by scaling the ball and pushing its shadow out, with
 * length taken from the shared RollingBackground.Speed. A lost run opens a game-over popup whose
 * paid option makes the ball invincible for a while. In the challenge with Index 0, a hit instead
 * rolls the level back one unit and flashes the ball red.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollerBall : MonoBehaviour
{
    public GameObject          Ball;
    public SpriteRenderer      Top;
    public SpriteRenderer      Center;
    public SpriteRenderer      Bottom;
    public GameObject          Shadow;
    public SpriteRenderer      ShadowTop;
    public SpriteRenderer      ShadowCenter;
    public SpriteRenderer      ShadowBottom;
    public GameObject          Message;
    private const float        START_SCALE      = 1;
    private const float        JUMP_UNIT        = 1500;
    private const float        JUMP_ANGLE       = 40;  // IN DEGREES
    private const float        MAX_JUMP_AMPLITUDE = 50;
    private const float        ALPHA_OFFSET       = 0.4f;
    private const float        SHADOW_DISTANCE    = 0.3f;

    /// <summary>
    /// Fall animation length in Update frames; it matches the 50-frame input block set on hitting a
    /// ditch.
    /// </summary>
    private float m_fFallDuration = 50;

    private static Vector3 s_InitialScale;
    private static Vector3 SHADOW_POSITION = new Vector3(0.1f, -0.07f, 0);
    private bool  m_bFloating;
    private float m_fFloatCounter;
    private float m_fAmplitude;
    private bool  m_bInvincible;
    private float m_fInvincibleCounter;
    private float m_fInvincibleMeter;
    private float m_fHeight;
    private bool  m_bFalling;
    private bool  m_bLanding;
    private float m_fTimer;
    /// <summary>
    /// Range of a launch at 40 degrees with unit 1500: 1500 * sin(80°), about 1477; SetFloating
    /// scales it by Speed.y squared.
    /// </summary>
    private static float s_fJumpRange           = JUMP_UNIT * Mathf.Sin(2 * JUMP_ANGLE * Mathf.Deg2Rad);
    private int      m_nRedFlashDuration;
    private float    m_fMessageTimer;
    private float    m_fMessageDuration;
    private static float MESSAGE_SHOW_SCALE = 0.2f;
    private static float MESSAGE_HIDE_SCALE = 0.01f;
    private bool  m_bMessageShow;
    /// <summary>
    /// Kickers that have already launched the ball; entries are only ever added, so each kicker
    /// launches this ball at most once.
    /// </summary>
    private List<LevelElement> m_arrKickers;

    public void Start ()
    {
        Message.GetComponent<TextMesh>().text = string.Empty;
        HideMessage();
        // Remembered so Update can pin the ball back to this height every frame.
        m_fHeight     = transform.position.y;
        
        // Set by the extra callback in CollisionSaved, so a ball created afterwards reopens the
        // game-over popup at once.
        if(MainLogic.ShowSaveMe)
        {
            LoseGame();
            MainLogic.ShowSaveMe = false;
        }

        Center.color= Color.white;
        Color c = new Color(1, 1, 1, ALPHA_OFFSET);
        Top.color   = c;
        Bottom.color= c;

        c           = ConstantManager.SHADOW_COLOR;
        ShadowCenter.color= c;
        ShadowTop.color   = c;
        ShadowBottom.color= c;

        Ball.transform.position = transform.position;

        m_arrKickers = new List<LevelElement>();

        if(DebugManager.Get<bool>("GodMode"))
        {
            SetInvincible(true);
        }
        
        s_InitialScale = transform.localScale;
    }

    public void Update()
    {
        if(PopupManager.IsShowing())
        {
            return;
        }

        //Message Animation
        if(m_fMessageTimer < m_fMessageDuration)
        {
            // The timer advances about one unit per frame at 60 fps and at most one per frame.
            // Showing tweens the scale from 0.01 to 0.2 with elastic ease-out; hiding tweens from
            // 0.2 to 0.01 with back ease-in.
            m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60);
            float x1 = m_bMessageShow ? MESSAGE_HIDE_SCALE : MESSAGE_SHOW_SCALE;
            float dx = m_bMessageShow ? MESSAGE_SHOW_SCALE - MESSAGE_HIDE_SCALE : MESSAGE_HIDE_SCALE - MESSAGE_SHOW_SCALE;
            AnimationManager.AnimationType type = m_bMessageShow ? AnimationManager.AnimationType.ElasticEaseO : AnimationManager.AnimationType.BackEaseI;
            float s = AnimationManager.Tween(m_fMessageTimer, x1, dx, m_fMessageDuration, type);
            Message.transform.localScale = new Vector3(s, s, 1);
        }
        else
        {
            Message.GetComponent<MeshRenderer>().enabled = false;
        }

        if(m_nRedFlashDuration > 0)
        {
            // Green and blue follow sin(0.2 * frames left), e.g. sin(20) ≈ 0.91 at the start, so
            // the ball pulses toward red. The return skips floating, falling, invincibility and
            // position pinning until the flash ends.
            float r = Mathf.Sin(0.2f * m_nRedFlashDuration);
            Color flashColor = new Color(1, r, r, 1);
            Bottom.color    = flashColor;
            Top.color       = flashColor;
            Center.color    = flashColor;
            Message.GetComponent<TextMesh>().color = flashColor;
            m_nRedFlashDuration--;
            return;
        }

        if(m_bMessageShow)
        {
            Message.GetComponent<TextMesh>().color = Color.white;
            HideMessage();
        }

        if(m_bFloating)
        {
            DrawFloatingBall();
        }
        else
        {
            m_bLanding = false;
            Ball.transform.localScale = Vector3.one * START_SCALE;
            Shadow.transform.localScale = Vector3.one * START_SCALE;
            Shadow.transform.position = transform.position + SHADOW_POSITION;     
        }
        
        if(m_bFalling)
        {
            // Each frame shrinks x and y by 5%, so after 50 frames the scale is 0.95^50 ≈ 0.077 of
            // where it began.
            if(m_fTimer < m_fFallDuration)
            {
                m_fTimer ++;
                transform.localScale = new Vector3(transform.localScale.x*0.95f,transform.localScale.y*0.95f,transform.localScale.z);
            }
            else if(m_fTimer > 0)
            {
                // m_bFalling is cleared first because LoseGame returns at once while it is set.
                m_bFalling = false;
                m_fTimer = 0;
                LoseGame();
            }
        }

        if(m_bInvincible)
        {
            m_fInvincibleCounter -= Mathf.Clamp01(Time.smoothDeltaTime*60);
            // Invincibility ends after about 100 frames or 2 units of scrolling, whichever comes
            // first; in god mode it is switched straight back on, refilling both.
            m_fInvincibleMeter -= RollingBackground.Speed.y;

            Color blinkColor = new Color(1,1,1, Mathf.PingPong(Time.time, 1));
            Bottom.color = blinkColor;
            Top.color = blinkColor;
            Center.color = blinkColor;
            
            if(m_fInvincibleCounter < 0 || m_fInvincibleMeter < 0)
            {
                SetInvincible(DebugManager.Get<bool>("GodMode"));
            }
        }
        else
        {
            // Out of invincibility the bottom alpha rises and the top alpha falls with speed: at
            // Speed.y 0.1 they are 0.6 and 0.2. Shadow alphas follow but never exceed
            // SHADOW_COLOR's alpha.
            float valueA = Mathf.Clamp01(ALPHA_OFFSET + RollingBackground.Speed.y*2);
            float valueB = Mathf.Clamp01(ALPHA_OFFSET - RollingBackground.Speed.y*2);
            Bottom.color = new Color(1, 1, 1, valueA);
            ShadowBottom.color = new Color(ConstantManager.SHADOW_COLOR.r, ConstantManager.SHADOW_COLOR.g, ConstantManager.SHADOW_COLOR.b, Mathf.Clamp(valueA, 0, ConstantManager.SHADOW_COLOR.a));
            Top.color = new Color(1, 1, 1, valueB);
            ShadowTop.color = new Color(ConstantManager.SHADOW_COLOR.r, ConstantManager.SHADOW_COLOR.g, ConstantManager.SHADOW_COLOR.b, Mathf.Clamp(valueB, 0, ConstantManager.SHADOW_COLOR.a));
            Center.color = Color.white;
        }
        // Undoes any movement or rotation applied elsewhere, keeping the ball at x 0 and its start
        // height.
        transform.position = new Vector3(0, m_fHeight, transform.position.z);
        transform.rotation = Quaternion.identity;
        
    }

    private void DrawFloatingBall()
    {
        // The counter runs from m_fAmplitude down to 0, so fTime rises from 0 to m_fAmplitude and
        // the amplitude also sets the jump length. Amplitude is at most 50, so the gain tops out
        // at 0.275.
        m_fFloatCounter -= Mathf.Clamp01(Time.smoothDeltaTime*60);
        float fScaleGain = Mathf.Lerp(0.05f, 0.5f, m_fAmplitude/100f);
        float fTime      = m_fAmplitude - m_fFloatCounter;
        // A parabola over the float time: zero at the start and end, and at the midpoint it is
        // m_fAmplitude * fScaleGain / 16.
        float fIncrement = fTime * (fScaleGain / 4f) * (1f - fTime / m_fAmplitude);
        
        // For amplitude 50 the ball peaks at scale 1 + 50 * 0.275 / 16 ≈ 1.86.
        Ball.transform.localScale = Vector3.one * (START_SCALE + fIncrement * START_SCALE);

        // fPeak goes 0 to 1 and back; at the top the shadow offset is SHADOW_POSITION times
        // m_fAmplitude * 0.3, e.g. (1.5, -1.05) for amplitude 50.
        float fPeak = 1f - Mathf.Abs(2f * fTime / m_fAmplitude - 1f);

        Shadow.transform.position = transform.position + new Vector3(Mathf.Lerp(SHADOW_POSITION.x, SHADOW_POSITION.x * m_fAmplitude * SHADOW_DISTANCE , fPeak), Mathf.Lerp(SHADOW_POSITION.y, SHADOW_POSITION.y * m_fAmplitude * SHADOW_DISTANCE, fPeak), SHADOW_POSITION.z);

        if(m_fFloatCounter < 0)
        {
            SetFloating(false);
            // Switching each box collider off and on again lets current overlaps register as new
            // trigger entries, so an element ignored mid-jump can act on landing.
            ResetColliders();
        }

        if(m_bLanding)
        {
            // Landing on a SlowDown cuts the scroll speed and the remaining float time by 15% each
            // frame, ending the jump early.
            RollingBackground.Speed.y *= 0.85f; //Slow down
            m_fFloatCounter -= m_fFloatCounter * 0.15f; //Go faster!
        }
    }

    public void OnTriggerEnter2D (Collider2D other)
    {
        // Hits are ignored while invincible; the element is read from the other collider's parent.
        if(m_bInvincible || other.gameObject == null)
            return;
        
        GameObject parentObject = other.transform.parent.gameObject;
        if(parentObject != null)
        {
            LevelElement script = parentObject.GetComponent<LevelElement>();
            if(script != null && script.Type == LevelElement.ElementType.StaticKicker)
            {
                if(!m_arrKickers.Contains(script))
                {
                    m_arrKickers.Add(script);
                    SetFloating(true);
                }

                return;
            }
            else if(m_bFloating)
            {
                // While airborne every non-kicker is passed over; a SlowDown only starts the
                // landing.
                if(script != null && script.Type == LevelElement.ElementType.SlowDown)
                    m_bLanding = true;

                return;
            }
            else if(script != null && script.Type == LevelElement.ElementType.SlowDown) //Don't lose if you collide with yourself
            {
                return;
            }
            else if(script != null && script.Type == LevelElement.ElementType.Ditch)
            {
                // The ball then shrinks for 50 frames. LoseGame below returns at once while
                // falling, so the game-over popup waits until the fall ends.
                m_bFalling = true;
                MainLogic.BlockInput(50);
            }
        }
        
        // Any other hit cuts speed to a tenth. In the challenge with Index 0 the hit is forgiven:
        // scrolling stops, tiles and every LevelElement move down one unit, and CurrentHeight
        // drops by one.
        RollingBackground.Speed.y *= 0.1f;
        if(MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
        {
            RollingBackground.Speed.y = 0;
            MainLogic.Roller.RollBack();
            MainLogic.CurrentHeight--;

            foreach(LevelElement e in FindObjectsOfType(typeof(LevelElement)))
            {
                e.transform.position = new Vector3(e.transform.position.x, e.transform.position.y - 1, e.transform.position.z);
            }
            SetWrongAction();
        }
        else
        {
            LoseGame();
        }
    }

    private void LoseGame()
    {
        if(m_bFalling)
            return;
        
        transform.localScale = s_InitialScale;

        // Distance counts from the challenge start when one is set: height 57.8 with start 40
        // gives 17. A non-positive result keeps the previous LastDistance.
        int distance = Mathf.FloorToInt(MainLogic.ChallengeData == null ? MainLogic.CurrentHeight : MainLogic.CurrentHeight - MainLogic.ChallengeData.StartingPoint);
        if(distance > 0)
        {
            UserManager.LastDistance = distance;
        }
        UserManager.DistanceToAdd = UserManager.LastDistance > 0;
       
        OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
        UserManager.CoinsToAdd = false;

        // Declining in an endless run goes through CollisionFailed. A challenge run goes straight
        // to EndGameScreen, so LastScore is not set there and CoinsToAdd stays false.
        if(MainLogic.ChallengeData == null)
        {
            PopupManager.Show(
				"TXT_TITLE_POPUP_GAME_OVER", 
				new object[]{string.Empty, ("$c|"+ConstantManager.COINS_SAVEME).NL(), "TXT_POPUP_CONTINUE"}, 
				new string[]{"NO", ("$c|"+ConstantManager.COINS_SAVEME).NL()}, 
				new PopupManager.PopupCallback[]{CollisionFailed, 
					CollisionSaved}, 
				0,
				MainLogic.WaitingForPayment ? PopupManager.PopupType.General : PopupManager.PopupType.Success);
        }
        else
        {
            PopupManager.Show(
				"TXT_TITLE_POPUP_GAME_OVER", 
				new object[]{
					string.Empty,
					("$c|"+ConstantManager.COINS_SAVEME).NL(),
					"TXT_POPUP_CONTINUE"}, 
				new string[]{"NO", ("$c|"+ConstantManager.COINS_SAVEME).NL()}, 
				new PopupManager.PopupCallback[]{  
						 delegate() { ScreenManager.GetInstance().Go("EndGameScreen"); }, 
					CollisionSaved
				}, 
					0,
					MainLogic.WaitingForPayment ? PopupManager.PopupType.General : PopupManager.PopupType.Success);
        }
		AchievementManager.GetInstance().Track("SCROLLED_DISTANCE", (int)MainLogic.CurrentHeight, AchievementManager.TargetType.IfLarger);
    }
    
    private void CollisionSaved()
    {
        // Passed to the purchase check as its extra callback. It marks the run as continued, so a
        // new ball reopens this popup and the background resumes at the current height; it goes to
        // CoinCarousel when offline.
        PopupManager.PopupCallback extraCallback = delegate() {
            MainLogic.Reset = false;
            MainLogic.ShowSaveMe = true;
            if(!ConnectionManager.HasConnection())
			{
				ScreenManager.GetInstance().Go("CoinCarousel");
			}
        };

        // When the check returns true the coins are spent and the ball turns invincible;
        // WaitingForPayment is cleared whatever the outcome.
        if(UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, extraCallback, true))
		{
			UserManager.Buy(ConstantManager.COINS_SAVEME);
			AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
			OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
			SetInvincible(true);
		}
        MainLogic.WaitingForPayment = false;
    }
    
    private void CollisionFailed()
    {
        UserManager.LastScore = (int)MainLogic.CurrentHeight;
        // True only in a challenge, which reaches this method only as the purchase check's failure
        // callback.
        UserManager.CoinsToAdd = MainLogic.ChallengeData != null;
        MainLogic.WaitingForPayment = false;
        ScreenManager.GetInstance().Go("EndGameScreen");		
    }

    private void SetInvincible(bool enabled)
    {
        m_bInvincible = enabled;
        if(m_bInvincible)
        {
            m_fInvincibleCounter = 100;
            m_fInvincibleMeter   = 2;
        }
        else
        {
            Center.color = Color.white;
        }
        
        // All box colliders are disabled while invincible, so no hits reach OnTriggerEnter2D until
        // it ends.
        BoxCollider2D[] arrColliders = GetComponents<BoxCollider2D>();
        foreach(BoxCollider2D col in arrColliders)
        {
            col.enabled = !enabled;
        }
    }
    
    private void SetWrongAction()
    {
        m_nRedFlashDuration = 100;
        MainLogic.BlockInput(100);
        ShowMessage("Ouch!");
    }
    
    private void ResetColliders()
    {
        BoxCollider2D[] arrColliders = GetComponents<BoxCollider2D>();
        foreach(BoxCollider2D col in arrColliders)
        {
            col.enabled = !col.enabled;
            col.enabled = !col.enabled;
        }
    }

    public void SetFloating(bool enabled)
    {
        m_bFloating = enabled;
        if(m_bFloating)
        {
            // Amplitude grows with speed squared and is clamped to 1..50. Speed.y 0.1 gives 0.01 *
            // 1477 ≈ 14.8; 0.2 gives about 59, clamped to 50; 0.02 gives about 0.59, raised to 1.
            float ampl = RollingBackground.Speed.y * RollingBackground.Speed.y * s_fJumpRange;
            m_fAmplitude = Mathf.Clamp(ampl, 1, MAX_JUMP_AMPLITUDE);
            m_fFloatCounter = m_fAmplitude;
        }
    }

    public void ShowMessage(string text)
    {
        // ShowMessage and HideMessage each reset the timer and set the scale to the start of their
        // tween; showing lasts 100 frames and hiding 25.
        m_bMessageShow = true;
        m_fMessageDuration = 100;
        m_fMessageTimer = 0;

        Message.transform.localScale = new Vector3(MESSAGE_HIDE_SCALE, MESSAGE_HIDE_SCALE, 1);
        Message.GetComponent<TextMesh>().text = text;
        Message.GetComponent<MeshRenderer>().enabled = true;
    }

    public void HideMessage()
    {
        m_bMessageShow = false;
        m_fMessageDuration = 25;
        m_fMessageTimer = 0;

        Message.transform.localScale = new Vector3(MESSAGE_SHOW_SCALE, MESSAGE_SHOW_SCALE, 1);
    }
}
