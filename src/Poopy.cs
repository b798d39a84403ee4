/*
 * Drives the player character frame by frame: walk and death sprites, a popping text message, a
 * red flash, a ball-scale hop while floating, a shrink when falling into a ditch, and a blinking
 * invincible spell. OnTriggerEnter2D sorts contacts by LevelElement type into kicks, coins,
 * slow-downs, ditches and obstacle hits. It works through MainLogic's statics, reads
 * ChallengeData, changes CurrentHeight, pauses input with BlockInput, and scales
 * RollingBackground.Speed. A loss runs through LoseGame, the death animation and the save-me
 * popup, whose buttons lead to CollisionSaved or end the round.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Poopy : MonoBehaviour
{
	private const float START_SCALE = 1.0f;

	private const float JUMP_UNIT = 1500;
	private const float JUMP_ANGLE = 40;
	private const float MAX_JUMP_AMPLITUDE = 50;

	/// <summary>
	/// 40 * PI / 90 radians is 80 degrees, so the range is 1500 * 0.985, about 1477; SetFloating
	/// multiplies it by the squared scroll speed.
	/// </summary>
	private static float s_fJumpRange = JUMP_UNIT * Mathf.Sin(JUMP_ANGLE * Mathf.PI / 90);

	public GameObject Ball;
	public SpriteRenderer PoopySprite;
	public SpriteRenderer DeadPoopySprite;
	public Color PoopyColor;

	public GameObject Message;
	private static float MESSAGE_SHOW_SCALE = 0.2f;
	private static float MESSAGE_HIDE_SCALE = 0.01f;

	public enum Animation
	{
		Wobble,
		Animate,
		Auto,
		None
	}

	public Animation AnimationType;
	private float m_fFallDuration = 50;

	public Sprite[] MoveAnimation;
	public Sprite[] DeadAnimation;
	private float m_fAnimationMultiplier = 1f;

	private int m_nCoinValue = ConstantManager.COIN_VALUE;

	private static Vector3 s_InitialScale;

	private bool m_bFloating = false;
	private float m_fFloatCounter;
	private float m_fAmplitude;

	private bool m_bInvincible = false;
	/// <summary>
	/// The spell ends when either this frame counter or the scrolled-distance meter drops below
	/// zero.
	/// </summary>
	private float m_fInvincibleCounter;
	private float m_fInvincibleMeter;

	private const float ALPHA_OFFSET = 0.4f;
	private float m_fHeight;

	private bool m_bFalling = false;
	private bool m_bFell = false;

	private bool m_bLanding = false;

	private int m_nTimer = 0;

	private int m_nRedFlashDuration = 0;

	private float m_fMessageTimer = 0;
	private float m_fMessageDuration = 0;
	private bool m_bMessageShow = false;
	private bool m_bTutorialMessageShow = false;
	private MeshRenderer MessageRenderer;

	private const int STANDARD_DURATION = 70;

	private bool m_bDying = false;
	private float m_fDieTimer = 0;
	private float m_fDieSpriteIndex;
	private float m_fDieAnimationMultiplier = 1f;

	private int m_nCurrentSpriteIndex = 0;
	private float m_fSpriteIndex = 0;
	private float m_fStepIndex = 0;
	private List<LevelElement> m_arrKickers;
	private bool m_bAnimate;

	/// <summary>
	/// Skin variables, when present, override the animation type, speeds and coin value; Enum.Parse
	/// throws on a name that is not an Animation member, and the floats parse with the invariant
	/// culture so a dot is always the decimal mark.
	/// </summary>
	public void Awake()
	{
		if (SkinManager.HasVar("ANIMATION"))
			AnimationType = (Animation)System.Enum.Parse(typeof(Animation), SkinManager.GetVar("ANIMATION"));
		if (SkinManager.HasVar("ANIMATION_SPEED"))
			m_fAnimationMultiplier = float.Parse(SkinManager.GetVar("ANIMATION_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture);
		if (SkinManager.HasVar("DIE_ANIMATION_SPEED"))
			m_fDieAnimationMultiplier = float.Parse(SkinManager.GetVar("DIE_ANIMATION_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture);
		if (SkinManager.HasVar("COIN_VALUE"))
			m_nCoinValue = Int32.Parse(SkinManager.GetVar("COIN_VALUE"));

		DeadAnimation = SkinManager.GetAllSprites("anim_die").ToArray();
		MoveAnimation = SkinManager.GetAllSprites("anim_walk").ToArray();
		PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
	}

	public void Start()
	{
		MessageRenderer = Message.GetComponent<MeshRenderer>();
		Message.GetComponent<TextMesh>().text = string.Empty;
		MessageRenderer.sortingOrder = 805;
		HideMessage();


		m_fHeight = transform.position.y;

		// CollisionSaved's onComplete sets this before going to CoinCarousel; m_fDieTimer is still
		// 0 here, so LoseGame goes straight to the save-me popup, and SetDead(false) further down
		// clears the dead state it set.
		if (MainLogic.ShowSaveMe)
		{
			LoseGame();
			MainLogic.ShowSaveMe = false;
		}

		PoopyColor = PoopySprite.color = Color.white;

		m_arrKickers = new List<LevelElement>();

		if (DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE)
		{
			SetInvincible(true);
		}

		s_InitialScale = transform.localScale;

		SetDead(false);
		m_fDieTimer = STANDARD_DURATION;
		m_fDieSpriteIndex = 0f;
	}

	/// <summary>
	/// Advances two accumulators: m_fStepIndex plays the scroll sound each time it passes 1.1
	/// (about 23 calls at Update's 0.05), and m_fSpriteIndex, scaled by m_fAnimationMultiplier,
	/// picks the walk frame; reaching the array length wraps it and ends the cycle by clearing
	/// m_bAnimate.
	/// </summary>
	public void Animate(float speed)
	{
		m_fStepIndex += speed;

		if (m_fStepIndex > 1.1f)
		{
			SoundManager.GetInstance().PlaySound("scroll");
			m_fStepIndex = 0;
		}

		m_fSpriteIndex += speed * m_fAnimationMultiplier;
		if (m_fSpriteIndex >= MoveAnimation.Length)
		{
			m_fSpriteIndex = 0;
			m_bAnimate = false;
		}

		if ((int)m_fSpriteIndex != m_nCurrentSpriteIndex)
		{
			m_nCurrentSpriteIndex = (int)m_fSpriteIndex;
			PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
		}
	}

	public void Update()
	{
		if (PopupManager.IsShowing()) return;

		if (AnimationType == Animation.Auto)
		{
			if (m_bAnimate)
			{
				Animate(0.05f);
			}
			else
			{
				// Random.Range with ints excludes 100, so this is a 1 in 100 chance per frame of
				// starting a walk cycle.
				if (UnityEngine.Random.Range(0, 100) < 1)
				{
					m_bAnimate = true;
				}
			}
		}

		if (m_bDying)
		{
			// Timer and frame index both advance by the die multiplier; the frame stops at the
			// last sprite while the timer runs out, 70 frames at multiplier 1.
			if (m_fDieTimer > 0)
			{
				m_fDieTimer -= m_fDieAnimationMultiplier;
				DeadPoopySprite.sprite = DeadAnimation[(int)m_fDieSpriteIndex];
				if ((int)m_fDieSpriteIndex < DeadAnimation.Length - 1) { m_fDieSpriteIndex += m_fDieAnimationMultiplier; }
			}
			else
			{
				// Index 0 challenges revive in place: input unblocks, an invincible spell starts,
				// "Try again!" shows for 5 times 70 ticks, RollBack is called, and the height and
				// every LevelElement drop by one unit.
				if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
				{
					SetDead(false);
					SetJumping(false);
					SetInvincible(true);
					ShowMessage("Try again!", 5);
					m_bDying = false;
					m_fDieTimer = STANDARD_DURATION;
					m_fDieSpriteIndex = 0f;
					MainLogic.Roller.RollBack();
					MainLogic.CurrentHeight--;
					foreach (LevelElement element in FindObjectsOfType(typeof(LevelElement)))
					{
						element.transform.position = new Vector3(element.transform.position.x, element.transform.position.y - 1, element.transform.position.z);
					}
				}
				else
				{
					ShowSavemePopup();
				}
			}

		}

		if (m_fMessageTimer < m_fMessageDuration)
		{
			m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60);

			float startScale;
			float scaleChange;
			AnimationManager.AnimationType targetAnimation;

			// Showing pops from 0.01 to 0.2 with an elastic ease-out; hiding shrinks from 0.2 to
			// 0.01 with a back ease-in, each over m_fMessageDuration ticks that grow about one per
			// frame at 60 fps.
			if (m_bMessageShow)
			{
				startScale = MESSAGE_HIDE_SCALE;
				scaleChange = MESSAGE_SHOW_SCALE - MESSAGE_HIDE_SCALE;
				targetAnimation = AnimationManager.AnimationType.ElasticEaseO;
			}
			else
			{
				startScale = MESSAGE_SHOW_SCALE;
				scaleChange = MESSAGE_HIDE_SCALE - MESSAGE_SHOW_SCALE;
				targetAnimation = AnimationManager.AnimationType.BackEaseI;
			}

			float resultScale = AnimationManager.Tween(m_fMessageTimer, startScale, scaleChange, m_fMessageDuration, targetAnimation);

			Message.transform.localScale = new Vector3(resultScale, resultScale, 1);
		}
		else
		{
			// When a normal message's show tween ends, HideMessage starts the shrink tween, and
			// after that ends the renderer is turned off; tutorial messages are hidden below once
			// no red flash remains.
			if (m_bMessageShow && !m_bTutorialMessageShow)
			{
				HideMessage();
			}
			else
			{
				MessageRenderer.enabled = false;
			}
		}

		if (m_nRedFlashDuration > 0)
		{
			// sin(0.2 * n) swings green and blue as n counts down from 70, about 31 frames per
			// cycle; the early return skips floating, falling, invincibility and position pinning
			// during the flash.
			float mult = Mathf.Sin(0.2f * m_nRedFlashDuration);
			var text = Message.GetComponent<TextMesh>();
			var redFlashValue = new Color(1, mult, mult);
			PoopySprite.color = redFlashValue;
			text.color = redFlashValue;

			m_nRedFlashDuration--;
			return;
		}
		if (m_bTutorialMessageShow)
		{
			Message.GetComponent<TextMesh>().color = Color.white;
			HideMessage();
		}

		if (m_bFloating)
		{
			DrawFloatingBall();
		}
		else if (!m_bDying)
		{
			m_bLanding = false;
			Ball.transform.localScale = new Vector3(1, 1, 1) * START_SCALE;
		}

		if (m_bFalling)
		{
			// Shrinks 5% per frame for 50 frames, to about 0.95^50 = 0.077 of the size, then
			// handles the loss with m_bFell set.
			if (m_nTimer < m_fFallDuration)
			{
				m_nTimer++;
				transform.localScale = new Vector3(transform.localScale.x * 0.95f, transform.localScale.y * 0.95f, transform.localScale.z);
			}
			else
			{
				MainLogic.IsFalling = m_bFalling = false;
				m_nTimer = 0;
				m_bFell = true;

				LoseGame();
			}
		}

		if (m_bInvincible)
		{
			// The counter drops about one per frame from 100 and the meter by the scroll speed
			// from 2; when either goes negative the spell ends unless god mode renews it.
			m_fInvincibleCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
			m_fInvincibleMeter -= RollingBackground.Speed.y;

			PoopySprite.color = new Color(PoopyColor.r, PoopyColor.g, PoopyColor.b, Mathf.PingPong(Time.time, 1.0f));

			if (m_fInvincibleCounter < 0 || m_fInvincibleMeter < 0)
			{
				SetInvincible(DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE);
			}
		}
		else
		{
			PoopySprite.color = PoopyColor;
		}

		if (!m_bDying)
		{
			// Pins the character at x 0 and its starting height; a dying one is left where it is.
			transform.position = new Vector3(0.0f, m_fHeight, transform.position.z);
			transform.rotation = Quaternion.identity;
		}
	}

	private void DrawFloatingBall()
	{
		m_fFloatCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);

		// The ball scale follows a parabola over the float: with amplitude 25, scaleMult is 0.1625
		// and the halfway peak is 25 * 0.1625 / 16, about 0.25, so the ball grows to about 1.25
		// and returns to 1.
		var scaleMult = Mathf.Lerp(0.05f, 0.5f, m_fAmplitude / 100);

		var localCounter = m_fAmplitude - m_fFloatCounter;
		var scaleMod = localCounter * (scaleMult / 4) * (1 - localCounter / m_fAmplitude);

		Ball.transform.localScale = Vector3.one * (1 + scaleMod * START_SCALE);

		// When the counter runs out the float ends, colliders are re-armed and, unless dying,
		// input unblocks.
		if (m_fFloatCounter < 0)
		{
			SetFloating(false);
			SetJumping(false);
			ResetColliders();
			if (!m_bDying) MainLogic.BlockInput(0);
		}

		// A SlowDown touched mid-air cuts the scroll speed by 30% and the remaining float by 15%
		// each frame, so it lands sooner.
		if (m_bLanding)
		{
			RollingBackground.Speed.y *= 0.7f;
			m_fFloatCounter -= m_fFloatCounter * 0.15f;
		}
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (m_bInvincible || other.gameObject == null)
		{
			SoundManager.GetInstance().PlaySound("slow");
			return;
		}

		var obj = other.transform.parent.gameObject;
		if (obj != null)
		{
			var pickup = obj.GetComponent<LevelElement>();

			if (pickup != null && pickup.Type == LevelElement.ElementType.StaticKicker)
			{
				// m_arrKickers is only added to, so each kicker launches at most once for this
				// component; later touches only replay the sound and message.
				if (!m_arrKickers.Contains(pickup))
				{
					m_arrKickers.Add(pickup);

					SetFloating(true);
					MainLogic.BlockInput(STANDARD_DURATION);
				}

				SoundManager.GetInstance().PlaySound("jump");
				ShowMessage("Wheeeeee!");
				return;
			}

			if (m_bFloating)
			{
				if (pickup != null && pickup.Type == LevelElement.ElementType.SlowDown)
				{
					SoundManager.GetInstance().PlaySound("slow");
					m_bLanding = true;
				}

				return;
			}

			if (pickup != null && pickup.Type == LevelElement.ElementType.Coin)
			{
				Destroy(pickup.gameObject);
				UserManager.AddCoins(m_nCoinValue);
				SoundManager.GetInstance().PlaySound("coin");
				return;
			}

			if (pickup != null && pickup.Type == LevelElement.ElementType.SlowDown)
			{
				return;
			}

			// The ditch case does not return: it continues into the hit code below, where in free
			// play LoseGame returns at once because m_bFalling is set, and the loss waits for the
			// shrink in Update.
			if (pickup != null && pickup.Type == LevelElement.ElementType.Ditch)
			{
				//fall in
				MainLogic.IsFalling = m_bFalling = true;
				MainLogic.BlockInput(50);
				SetColliders(false);
			}
		}

		if (m_bDying)
		{
			return;
		}

		SoundManager.GetInstance().PlaySound("collision");
		RollingBackground.Speed.y *= 0.1f;

		if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
		{
			RollingBackground.Speed.y = 0;
			Handheld.Vibrate();
			SetWrongAction();
			return;

		}

		LoseGame();
		return;
	}

	private void LoseGame()
	{
		if (m_bFalling) return;
		if (!m_bFell)
		{
			ShowMessage("Ouch!");
			SetDead(true);
			SetJumping(true);
			Handheld.Vibrate();
			transform.localScale = s_InitialScale;
		}

		var distance = Mathf.FloorToInt(MainLogic.ChallengeData == null ? MainLogic.CurrentHeight : MainLogic.CurrentHeight - MainLogic.ChallengeData.StartingPoint);
		if (distance > 0)
			UserManager.LastDistance = distance;
		UserManager.DistanceToAdd = UserManager.LastDistance > 0;
		UserManager.CoinsToAdd = false;

		// The popup opens here only after a fall or when the death animation has already run out;
		// otherwise Update's dying branch opens it when the die timer reaches zero.
		if (m_fDieTimer <= 0 || m_bFell)
		{
			m_bFell = false;
			ResetColliders();
			SetColliders(true);
			ShowSavemePopup();
		}
		AchievementManager.GetInstance().Track("SCROLLED_DISTANCE", (int)MainLogic.CurrentHeight, AchievementManager.TargetType.IfLarger);
	}

	private void CollisionSaved()
	{
		// If CheckCanBuyWithPopup calls onComplete, the run's height is kept via Reset false, the
		// next Poopy.Start reopens the loss via ShowSaveMe, and CoinCarousel opens.
		PopupManager.PopupCallback onComplete = delegate()
		{
			MainLogic.Reset = false;
			MainLogic.ShowSaveMe = true;
			ScreenManager.GetInstance().Go("CoinCarousel");
		};

		// On a successful check the coins are spent and the character revives invincible with
		// timers and scales restored; WaitingForPayment is cleared in every case.
		if (UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, onComplete, true))
		{
			UserManager.Buy(ConstantManager.COINS_SAVEME);
			AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
			OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
			SetInvincible(true);
			SetDead(false);
			m_fDieTimer = STANDARD_DURATION;
			m_fDieSpriteIndex = 0f;
			Ball.transform.localScale = new Vector3(1, 1, 1) * START_SCALE;
			transform.localScale = s_InitialScale;
		}

		MainLogic.WaitingForPayment = false;
	}

	private void ShowSavemePopup()
	{
		var manager = MarketingManager.GetInstance();
		var markets = new List<MarketingManager.MarketingAdType>();
		markets.Add(MarketingManager.MarketingAdType.Mobilecore);
		manager.ShowInterstitial(null, markets);


		// Callbacks follow the button order, NO then pay; free play ends through CollisionFailed,
		// which records the score, while challenges go straight to EndGameScreen.
		if (MainLogic.ChallengeData == null)
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER",
				new object[] { string.Empty, ("$c|" + ConstantManager.COINS_SAVEME).NL(), "TXT_POPUP_CONTINUE" },
				new string[] { "NO", ("$c|" + ConstantManager.COINS_SAVEME).NL() },
				new PopupManager.PopupCallback[] { CollisionFailed, CollisionSaved }, 0, MainLogic.WaitingForPayment ? PopupManager.PopupType.PopupWaitingPayment : PopupManager.PopupType.CoinDeductQuestion);
		else
			PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER",
				new object[] { string.Empty, ("$c|" + ConstantManager.COINS_SAVEME).NL(), "TXT_POPUP_CONTINUE" },
				new string[] { "NO", ("$c|" + ConstantManager.COINS_SAVEME).NL() },
				new PopupManager.PopupCallback[] { delegate { ScreenManager.GetInstance().Go("EndGameScreen"); }, CollisionSaved }, 0, MainLogic.WaitingForPayment ? PopupManager.PopupType.PopupWaitingPayment : PopupManager.PopupType.CoinDeductQuestion);
	}

	private void CollisionFailed()
	{
		UserManager.LastScore = (int)MainLogic.CurrentHeight;
		UserManager.CoinsToAdd = MainLogic.ChallengeData != null;
		MainLogic.WaitingForPayment = false;
		ScreenManager.GetInstance().Go("EndGameScreen");
	}

	private void SetInvincible(bool enabled)
	{
		m_bInvincible = enabled;
		if (m_bInvincible)
		{
			m_fInvincibleCounter = 100;
			m_fInvincibleMeter = 2;
		}
		else
		{
			PoopySprite.color = PoopyColor;
		}

		var colls = GetComponents<BoxCollider2D>();
		foreach (var c in colls)
		{
			c.enabled = !enabled;
		}
	}

	private void SetWrongAction()
	{
		// Sets m_bDying so Update plays the death animation and then the index 0 revive, with a
		// 70-frame red flash meanwhile.
		MainLogic.BlockInput(STANDARD_DURATION);

		ShowMessage("Ouch!");

		m_bDying = true;
		m_nRedFlashDuration = STANDARD_DURATION;
		SetDead(true);
		SetJumping(true);
		Handheld.Vibrate();
		transform.localScale = s_InitialScale;
	}

	private void ResetColliders()
	{
		var colls = GetComponents<BoxCollider2D>();
		foreach (var c in colls)
		{
			// Turning each collider off and on leaves its enabled state unchanged but makes Unity
			// drop and rebuild its contacts, so an element still overlapping can trigger again.
			c.enabled = !c.enabled;
			c.enabled = !c.enabled;
		}
	}

	private void SetColliders(bool enabled)
	{
		var colls = GetComponents<BoxCollider2D>();
		foreach (var c in colls)
		{
			c.enabled = enabled;
		}
	}

	private void SetDead(bool dead)
	{
		if (dead)
			MainLogic.BlockInput(7000000);
		else
			MainLogic.BlockInput(0);

		m_bDying = dead;

		PoopySprite.enabled = !dead;
		DeadPoopySprite.enabled = dead;

	}

	public void SetFloating(bool enabled)
	{
		m_bFloating = enabled;
		if (m_bFloating)
		{
			// Amplitude is speed squared times s_fJumpRange, clamped to 1..50: speed 0.1 gives
			// about 14.8, speed 0.2 gives about 59, clamped to 50.
			var mult = RollingBackground.Speed.y * RollingBackground.Speed.y * s_fJumpRange;

			m_fAmplitude = Mathf.Clamp(mult, 1, MAX_JUMP_AMPLITUDE);
			m_fFloatCounter = m_fAmplitude;
		}

	}

	public void SetJumping(bool enabled)
	{
		// Unlike SetFloating, uses a fixed amplitude of 25 whatever the speed; false ends the
		// float.
		m_bFloating = enabled;

		m_fAmplitude = 25;

		m_fFloatCounter = m_fAmplitude;

	}

	public void ShowMessage(string text)
	{
		ShowMessage(text, 1);
	}

	public void ShowMessage(string text, int multiplier)
	{
		m_bMessageShow = true;
		if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0)
		{
			m_bTutorialMessageShow = true;
		}
		m_fMessageDuration = STANDARD_DURATION * multiplier;
		m_fMessageTimer = 0;

		Message.transform.localScale = new Vector3(MESSAGE_HIDE_SCALE, MESSAGE_HIDE_SCALE, 1);
		Message.GetComponent<TextMesh>().text = text;
		MessageRenderer.enabled = true;
	}

	public void HideMessage()
	{
		m_bMessageShow = false;
		m_bTutorialMessageShow = false;
		m_fMessageDuration = STANDARD_DURATION;
		m_fMessageTimer = 0;

		Message.transform.localScale = new Vector3(MESSAGE_SHOW_SCALE, MESSAGE_SHOW_SCALE, 1);
	}

	public bool IsFloating()
	{
		return m_bFloating;
	}

	public bool IsFalling()
	{
		return m_bFalling;
	}

	public bool IsDying()
	{
		return m_bDying;
	}
}
