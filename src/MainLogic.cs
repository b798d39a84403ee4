/*
 * Runs the scroll-and-score loop of a round. Each frame, Update turns the first touch's vertical
 * drag into a speed, applies deceleration and a clamp, writes it to RollingBackground.Speed and
 * adds it to CurrentHeight and Score. Other scripts share its static fields, such as
 * ChallengeData, Reset, ShowSaveMe and WaitingForPayment, and pause it through BlockInput. Once
 * the height passes the goal, Update brakes, and WinGame records the distance and rewards through
 * SaveScore before changing screen.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainLogic : MonoBehaviour
{
	public static float CurrentHeight = 0.0f;
	public static float MaxHeight = 0.0f;
	public static float Score = 0.0f;

	/// <summary>
	/// Counts consecutive stationary-touch frames; any vertical movement above TOUCH_EPS zeroes it.
	/// </summary>
	private int m_nTouchCounter = 0;

	private const float WHEEL_MULT = 1;
	private const float TOUCH_MULT = 0.02f;

	private const float TOUCH_EPS = 0.0001f;
	private const int STOP_DELAY = 5;

	private float[] m_arrPreviousSwipes = { 0.1f, 0.2f };

	/// <summary>
	/// When false, the next Start with a challenge keeps CurrentHeight and Score instead of
	/// restarting from StartingPoint; Start sets it back to true, so it affects one start only.
	/// </summary>
	public static bool Reset = true;

	/// <summary>
	/// Number of Update calls still to skip; a skipped call returns before the win check and leaves
	/// the speed untouched.
	/// </summary>
	private static int BlockInputDuration = 0;

	public static Challenge ChallengeData;
	public static RollingBackground Roller;

	public static bool WaitingForPayment = false;
	public static bool ShowSaveMe = false;

	public static bool TouchInProgress;

	private bool m_bWon;

	public static bool IsFalling = false;

	public static GameObject PoopyObject;

	private PurchaseOverlay m_purchaseOverlay;

	public void Start()
	{
		PoopyObject = GameObject.Find("Poopy");
		IsFalling = false;
		Roller = GetComponent<RollingBackground>();

		m_purchaseOverlay = OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>();
		OverlayManager.GetInstance().SetVisible(false, "ToolOverlay");

		bool pauseButton = true;

		if (ChallengeData != null)
		{
			if (Reset)
			{
				CurrentHeight = ChallengeData.StartingPoint;
				Score = 0;
			}
			Reset = true;

			PlayerPrefs.SetInt("LASTCOLOR", ChallengeData.BackgroundColor);
			Camera.main.backgroundColor = ConstantManager.BK_COLORS[ChallengeData.BackgroundColor];

			OverlayManager.GetInstance().SetVisible(ChallengeData.Index != 0, "PurchaseOverlay");
			m_purchaseOverlay.SetTutorial(ChallengeData.Index != 0);

			// The "alltexts" challenge forces the overlay on and hides the pause button.
			if(ChallengeData.File.Equals("alltexts")) {
		    	pauseButton = false;
				OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
				m_purchaseOverlay.SetTutorial(true);
			}
		}
		else
		{
			Camera.main.backgroundColor = ConstantManager.BK_COLORS[20];
		}

		UserManager.NewGame = true;

		WaitingForPayment = false;

		m_purchaseOverlay.SetPauseButton(pauseButton);
	}

	public void OnDestroy() {
		m_purchaseOverlay.SetPauseButton(false);
	}

	public void WinGame()
	{
		SoundManager.GetInstance().PlaySound("applause");

		// Challenge distance counts from StartingPoint; e.g. height 130.7 from start 100 gives 30.
		var distance = Mathf.FloorToInt(ChallengeData == null ? CurrentHeight : CurrentHeight - ChallengeData.StartingPoint);
		// Only a positive distance replaces LastDistance, so an earlier value survives a run that
		// ends at or below its start.
		if (distance > 0)
			UserManager.LastDistance = distance;
		UserManager.DistanceToAdd = UserManager.LastDistance > 0;

		var allTextsScreen = "AllTextsScreen";

		SaveScore();
		// SaveScore runs first, so the reward it picks from ChallengeData.Completed reflects the
		// state before Complete is called for this win.
		if (ChallengeData != null) ChallengeData.Complete(this);
		ScreenManager.GetInstance().Go(ScreenManager.GetInstance().GetScreenName() == allTextsScreen ? allTextsScreen : "EndGameScreen");
	}

	public void SaveScore()
	{
		UserManager.CoinsToAdd = true;
		// Free play pays the truncated Score; a challenge pays CompletedReward if already
		// completed, else Reward, and Index 0 pays Reward only while the PLAYED_TUTORIAL pref is
		// 0.
		UserManager.LastReward = ChallengeData == null ? (int)Score : ChallengeData.Completed ? ChallengeData.CompletedReward : ChallengeData.Reward;
		UserManager.LastScore = (int)CurrentHeight;

		if (ChallengeData != null && ChallengeData.Index == 0)
		{
			UserManager.LastReward = PlayerPrefs.GetInt("PLAYED_TUTORIAL") != 0 ? 0 : ChallengeData.Reward;
		}

		int score = PlayerPrefs.GetInt("MAX_SCORE", 0);
		if (score < UserManager.LastScore)
		{
			PlayerPrefs.SetInt("MAX_SCORE", UserManager.LastScore);
		}


		if (ChallengeData == null)
		{
			AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
		}


		if (Social.localUser.authenticated)
		{
			Social.ReportScore(UserManager.LastScore, "YOUR_LEADERBOARD_ID", null);
		}

		if (UserManager.LastScore == 0) return;

		AchievementManager.GetInstance().Track("SCORE_CURRENT", UserManager.LastScore, AchievementManager.TargetType.Overwrite);
		// Checked before SCORE_HIGH is raised on the next line, so the consecutive counter grows
		// only when this score beats the previous best.
		if (AchievementManager.GetInstance().Get("SCORE_HIGH") < UserManager.LastScore)
			AchievementManager.GetInstance().Track("SCORE_CONSECUTIVE_HIGH", 1, AchievementManager.TargetType.Increment);
		AchievementManager.GetInstance().Track("SCORE_HIGH", UserManager.LastScore, AchievementManager.TargetType.IfLarger);
		if (AchievementManager.GetInstance().Get("PW_BOUGHT_GAME") <= 0)
			AchievementManager.GetInstance().Track("SCORE_HIGH_NOPOWERUPS", UserManager.LastScore, AchievementManager.TargetType.IfLarger);

		MultiplayerManager.GetInstance().PublishScore();
	}

	public void Update()
	{
		if (PopupManager.IsShowing()) return;

		if (BlockInputDuration > 0)
		{
			BlockInputDuration--;
			return;
		}

		// Once set, m_bWon stays true for this component, so every later frame takes the braking
		// path.
		if ((ChallengeData == null && CurrentHeight > MaxHeight) || (ChallengeData != null && CurrentHeight > ChallengeData.EndPoint))
		{
			m_bWon = true;
		}

		float currentSpeed = RollingBackground.Speed.y;

		if (m_bWon)
		{
			// Brakes three times as hard as usual until the speed is within EPS of zero.
			currentSpeed -= ConstantManager.DECCELERATION * 3;
			RollingBackground.Speed = new Vector3(0, currentSpeed, 0);
			if (Mathf.Abs(currentSpeed) < ConstantManager.EPS)
			{
				WinGame();
			}
			return;
		}

		if (Input.touches.Length > 0)
		{
			TouchInProgress = true;
			var t = Input.touches[0];
			// A drag sets the speed outright rather than adding to it: 40 pixels at 160 dpi is
			// 0.25 inch, times 240 gives 60, times TOUCH_MULT gives 1.2 before deceleration and
			// clamping. Without a Moved phase the previous speed carries over.
			if (t.phase == TouchPhase.Moved)
			{
				const float SENSITIVITY = 240.0f;
				var scroll = t.deltaPosition.y / Screen.dpi * SENSITIVITY;
				currentSpeed = scroll * TOUCH_MULT;
			}
			if (t.phase == TouchPhase.Stationary)
			{
				m_nTouchCounter++;
			}
			if (Mathf.Abs(t.deltaPosition.y) > TOUCH_EPS)
			{
				m_nTouchCounter = 0;
			}

			// After more than STOP_DELAY (six or more) stationary frames without vertical motion,
			// the touch acts as a hold and stops scrolling.
			if (m_nTouchCounter > STOP_DELAY)
			{
				m_nTouchCounter = 0;
				currentSpeed = 0;
			}
		}
		else
		{
			TouchInProgress = false;
		}

		currentSpeed -= ConstantManager.DECCELERATION;
		// Deceleration applies every frame, touch or not, and the clamp to 0..MAX_SPEED keeps
		// scrolling from running backward.
		currentSpeed = Mathf.Clamp(currentSpeed, 0, ConstantManager.MAX_SPEED);

		RollingBackground.Speed = new Vector3(0, currentSpeed, 0);

		CurrentHeight += currentSpeed;
		// Score grows with the square of speed: a frame at 0.5 adds 2.5, one at 0.25 adds 0.625.
		Score += currentSpeed * currentSpeed * 10;
	}

	public static void BlockInput(int duration)
	{
		BlockInputDuration = duration;
	}
}
