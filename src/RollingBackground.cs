/*
 * Scrolls a column of background tiles upward by the shared static Speed each frame. When a gap
 * opens below the lowest tile it spawns a new one, and it destroys tiles that pass the top limit.
 * Each tile is tinted by the challenge colours, and the same per-frame pass drives the scale
 * animation of MainLogic.PoopyObject. Update reads the last tile in the list, so it relies on
 * Start having filled the list first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingBackground : MonoBehaviour
{
	public GameObject		TemplateBackground;
	public RullerElement	Ruller;
	#region Public Variables

	public Sprite[] Backgrounds;
	private const float MAX_X = 12;
	private const float MIN_X = -8;
	private const float OBJECT_DISTANCE = 3.5f;
	private const float POOPY_NORMAL_SCALE = 0.22f;
	private const float POOPY_WOBBLE_FREQUENCY = 10;
	private const int LAST_LEVEL_OFFSET = 7;
	private const int NEXT_LEVEL_OFFSET = 10;

	/// <summary>
	/// Shared per-frame scroll step; ScrollerBall reads it and scales its y to slow or stop the
	/// scroll, and OnDestroy zeroes it.
	/// </summary>
	public static Vector3 Speed = new Vector3(0, 0.01f, 0);
	public static Vector3 RollBackPosition = new Vector3(0, -1, 0);

	#endregion

	#region Private Variables

	private float m_fRullerWidth = 0.15f;
	private List<GameObject> m_arrBackgrounds;
	private List<RullerElement> m_arrRullers;
	private static Vector3 ORIGINAL_POSITION = new Vector3(0, MIN_X, 0);
	private static Vector3 ORIGINAL_POSITION_FIRST = new Vector3(0, -1, 0);
	private int m_nSpawnCount = 0;
	private int m_nRullerCounter;
	private float m_fRightScreenEdge;
	private Poopy m_PoopyScript;
	private bool m_bScriptInitialized;

	#endregion
	/// <summary>
	/// Added to Speed.y when calling Poopy.Animate; set to 0.1 when the skin's CONSTANT_ANIMATION
	/// variable parses as true, otherwise it stays 0.
	/// </summary>
	private float m_fSpeedOffset;

	public void Awake()
	{
		if(MainLogic.ChallengeData != null)
		{
			m_nRullerCounter = MainLogic.ChallengeData.StartingPoint;
			// Without a reset, the counter resumes from the current height instead of the
			// challenge start.
			if(!MainLogic.Reset)
				m_nRullerCounter = (int)MainLogic.CurrentHeight;
		}

		if(bool.Parse(SkinManager.GetVar("CONSTANT_ANIMATION")))
			m_fSpeedOffset = 0.1f;

		Backgrounds = SkinManager.GetAllSprites("background").ToArray();
	}

	public void Start()
	{
		m_arrBackgrounds = new List<GameObject>();
		m_arrRullers = new List<RullerElement>();
		m_fRightScreenEdge = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;

		// Twelve tiles, i = 6 down to -5, placed at y = -1 + 3.5*i from 20 down to -18.5, so the
		// list ends with the lowest tile.
		for(int i = 6; i > -6 ; i--)
		{
			Vector3 p = new Vector3(ORIGINAL_POSITION_FIRST.x, ORIGINAL_POSITION_FIRST.y + (OBJECT_DISTANCE * i), ORIGINAL_POSITION_FIRST.z);
			SpawnBackground(p);
		}
		
	}

	public void OnDestroy ()
	{
		Speed = Vector3.zero;
	}

	public void Update()
	{
		if(PopupManager.IsShowing())
			return;

		// Gap check on the lowest tile: dist = y + 8 - 3.5. Example: a lowest tile at -4 gives
		// 0.5, so the new tile goes to -8 + 0.5 = -7.5, exactly one spacing below it.
		float dist = m_arrBackgrounds[m_arrBackgrounds.Count-1].transform.position.y - MIN_X - OBJECT_DISTANCE;
		if(m_arrBackgrounds.Count == 0 || dist > 0)		
		{
			Vector3 p = new Vector3(ORIGINAL_POSITION.x, ORIGINAL_POSITION.y + dist, ORIGINAL_POSITION.z);
			SpawnBackground(p);
		}

		MoveBackground();


		//POOPY ANIM
		if(MainLogic.PoopyObject == null)
		{
			return;
		}
		else if(!m_bScriptInitialized && MainLogic.PoopyObject.GetComponent<Poopy>() != null)
		{
			// The Poopy component is looked up once and cached; until then MoveBackground skips
			// the animation.
			m_PoopyScript = MainLogic.PoopyObject.GetComponent<Poopy>();
			m_bScriptInitialized = true;
		}
	}

	public void RollBack()
	{
		// Moves every tile down one unit, matching ScrollerBall moving level elements back after a
		// forgiven hit.
		foreach(GameObject box in m_arrBackgrounds)
			{
				box.transform.position += RollBackPosition;
			}
	}

	private void SpawnBackground(Vector3 position)
	{
		m_nSpawnCount++;
		m_nRullerCounter += 2;
		GameObject box = Instantiate(TemplateBackground, position, Quaternion.identity) as GameObject;
		SpriteRenderer renderer = box.GetComponent<SpriteRenderer>();
		
		m_arrBackgrounds.Add(box);
		
		if(Backgrounds != null && Backgrounds.Length > 0)
		{
			renderer.sprite = Backgrounds[Random.Range(0, Backgrounds.Length)];
			renderer.sortingOrder = -10;
		}

		ResetHeights();	
	
		if(MainLogic.ChallengeData != null)
		{
			// Spawns 1 to 6 use PrevColor, and once CurrentHeight passes EndPoint - 10, NextColor
			// overrides both; otherwise BackgroundColor is used.
			Color c = ConstantManager.BK_COLORS[MainLogic.ChallengeData.BackgroundColor];
			if(m_nSpawnCount < LAST_LEVEL_OFFSET)
				c =  ConstantManager.BK_COLORS[MainLogic.ChallengeData.PrevColor];
			if(MainLogic.CurrentHeight > MainLogic.ChallengeData.EndPoint-NEXT_LEVEL_OFFSET)
				c = ConstantManager.BK_COLORS[MainLogic.ChallengeData.NextColor];
			renderer.color = c;
		}
		else
		{
			renderer.color = Color.white;
		}
	}

	private void ResetHeights()
	{
		// In list order each tile gets a z 0.1 lower than the one before (0, -0.1, -0.2 ...), so
		// no two share a depth.
		float fCurrentZ = 0;
		foreach(GameObject box in m_arrBackgrounds)
		{
			box.transform.position = new Vector3(box.transform.position.x, box.transform.position.y, fCurrentZ);
			fCurrentZ -= 0.1f;
		}
	}

	private void MoveBackground()
	{
		// Tiles above 12 are collected and destroyed after the loop, because the list cannot
		// change while it is enumerated; a marked tile still moves that frame.
		List<GameObject> arrToRemove = new List<GameObject>();
		foreach(GameObject box in m_arrBackgrounds)
		{
			if(box.transform.position.y > MAX_X)
				arrToRemove.Add(box);
				
			box.transform.position += Speed;
		}
		
		foreach(GameObject box in arrToRemove)
		{
			m_arrBackgrounds.Remove(box);
			Destroy(box);
		}
		
		if(m_PoopyScript == null || m_PoopyScript.IsFalling())
			return;
		
		if(m_PoopyScript.AnimationType == Poopy.Animation.Wobble) {
			bool isOnGround = !m_PoopyScript.IsFloating() && !m_PoopyScript.IsDying();
			// Wobble size is 0.02 while touching, else Speed.y clamped to 0..0.05. The scale
			// oscillates around 0.22, or around the current scale while MainLogic.IsFalling, with
			// x on cosine and y on sine; on the ground the phase shift is 5*Speed.y instead of
			// Speed.y.
			float animationValue = MainLogic.TouchInProgress ? 0.02f : Mathf.Clamp(Speed.y, 0, 0.05f);
			float initialScaleX = MainLogic.IsFalling ? MainLogic.PoopyObject.transform.localScale.x : POOPY_NORMAL_SCALE;
			float initialScaleY = MainLogic.IsFalling ? MainLogic.PoopyObject.transform.localScale.y : POOPY_NORMAL_SCALE;
			float sx = initialScaleX + animationValue * (isOnGround ? Mathf.Cos(POOPY_WOBBLE_FREQUENCY * Time.time + 5 * Speed.y) : Mathf.Cos(POOPY_WOBBLE_FREQUENCY * Time.time + Speed.y));
			float sy = initialScaleY + animationValue * (isOnGround ? Mathf.Sin(POOPY_WOBBLE_FREQUENCY * Time.time + 5 * Speed.y) : Mathf.Sin(POOPY_WOBBLE_FREQUENCY * Time.time + Speed.y));
			m_PoopyScript.transform.localScale = new Vector3(sx, sy, 1);
		}
		else if(m_PoopyScript.AnimationType == Poopy.Animation.Animate)
		{
			m_PoopyScript.Animate(m_fSpeedOffset + Speed.y);
		}
	}
}
