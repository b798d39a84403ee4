/*
 * Builds a level's elements from an XML resource. Awake indexes the shape prefabs by name, then
 * ParseXml reads the root's "element" children, turns each height into an absolute value and fills
 * a LevelElement instance with whatever attributes are present. With a challenge active, only the
 * slice of the level around the challenge's range is loaded, and AddBoundaryElements adds "LEVEL"
 * labels and a column of coins to it. Elements are only configured here: Update calls Init on each
 * one on the first frame with no popup showing, so their placement uses the current height at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Margin added below the challenge's starting point and above its end point, so elements just
    /// outside the slice still load.
    /// </summary>
    private const float HEIGHT_OVERHANG=10;
    private const float NEXT_LEVEL_OFFSET=18.0f; // the distance between "LEVEL x" and "LEVEL x+1" text.
    public GameObject LevelElementTemplate;
    public GameObject[] ShapeTemplates;
    /// <summary>
    /// Every element this level owns: parsed ones, ones added through Add, boundary labels and
    /// coins. Update walks this list to initialize new entries.
    /// </summary>
    private List<LevelElement> m_arrElements;
    /// <summary>
    /// Shape prefabs keyed by their GameObject name, which is what the XML TEMPLATE attribute and
    /// the "Coin" lookup refer to.
    /// </summary>
    private Dictionary<string, GameObject> m_arrCustomElements;

    public void Awake()
    {
        m_arrElements = new List<LevelElement>();
        m_arrCustomElements = new Dictionary<string, GameObject>();
        foreach (GameObject shape in ShapeTemplates)
        {
            // Dictionary.Add throws on a repeated key, so every prefab in ShapeTemplates needs a
            // distinct name.
            m_arrCustomElements.Add(shape.name, shape);
        }

        // Without challenge data the resource named "level" is parsed; otherwise the challenge's
        // own file is parsed.
        ParseXml(MainLogic.ChallengeData == null ? "level" : MainLogic.ChallengeData.File);
    }

    private void ParseXml(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(asset.text);

        // The root element's optional END attribute overrides MainLogic.MaxHeight. It must be read
        // before endPoint is taken from MaxHeight below.
        if (doc.ChildNodes[0].Attributes["END"] != null)
        {
            MainLogic.MaxHeight = Int32.Parse(doc.ChildNodes[0].Attributes["END"].Value);
        }

        float heightMultiplier = 1.0f;
        if (SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            // The skin's HEIGHT_MULTIPLIER stretches relative offsets and positive absolute
            // heights. Invariant culture makes "1.5" parse the same under any locale.
            heightMultiplier = Single.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), CultureInfo.InvariantCulture);
        }

        float startPoint = 0;
        float endPoint = MainLogic.MaxHeight;
        if (MainLogic.ChallengeData != null)
        {
            // The loaded window is the challenge's range widened by HEIGHT_OVERHANG on both sides,
            // e.g. 100 to 200 becomes 90 to 210.
            startPoint = MainLogic.ChallengeData.StartingPoint - HEIGHT_OVERHANG;
            endPoint = MainLogic.ChallengeData.EndPoint + HEIGHT_OVERHANG;
            AddBoundaryElements(startPoint, endPoint);
        }

        // Relative heights chain from zero, so in a challenge they keep their place in the level
        // whatever part of it is loaded.
        float lastHeight = 0;
        foreach (XmlNode elem in doc.ChildNodes[0].ChildNodes)
        {
            if (elem.Name == "element")
            {
                string ht = elem.Attributes["HEIGHT"].Value;
                float height = 0;
                // Example with multiplier 2 and lastHeight 10: "+3" gives 16, "=" gives 10, "50"
                // gives 100, and "-5" stays -5, since negative absolute heights are not scaled.
                if (ht[0] == '+')
                {
                    height = lastHeight + Single.Parse(ht.Substring(1), CultureInfo.InvariantCulture)*heightMultiplier;
                }
                else if (ht[0] == '=')
                {
                    height = lastHeight;
                }
                else
                {
                    height = Single.Parse(ht, CultureInfo.InvariantCulture);
                    height *= height > 0 ? heightMultiplier : 1;
                }
                // lastHeight updates before the visibility check, so skipped elements still anchor
                // the relative heights of the elements after them.
                lastHeight = height;

                // Don't load invisible items
                if (height < startPoint || height > endPoint) continue;

                GameObject element = Instantiate(LevelElementTemplate) as GameObject;
                LevelElement em = element.GetComponent<LevelElement>();

                em.Height = height;
                // Only HEIGHT and TYPE are required; a missing attribute leaves the component's
                // default. Numbers use invariant culture, and Boolean.Parse accepts "true" or
                // "false" in any letter case.
                if (elem.Attributes["POSITION"] != null) em.Position = Single.Parse(elem.Attributes["POSITION"].Value, CultureInfo.InvariantCulture);
                if (elem.Attributes["TXTCOLOR"] != null) em.TextColor = elem.Attributes["TXTCOLOR"].Value;
                if (elem.Attributes["TXTALIGN"] != null) em.TextAlign = elem.Attributes["TXTALIGN"].Value;
                if (elem.Attributes["SPEED"] != null) em.Speed = Single.Parse(elem.Attributes["SPEED"].Value, CultureInfo.InvariantCulture);
                if (elem.Attributes["PERIOD"] != null) em.Period = Single.Parse(elem.Attributes["PERIOD"].Value, CultureInfo.InvariantCulture);
                if (elem.Attributes["RADIUS"] != null) em.Radius = Single.Parse(elem.Attributes["RADIUS"].Value, CultureInfo.InvariantCulture);
                if (elem.Attributes["ROTATING"] != null) em.Rotating = Boolean.Parse(elem.Attributes["ROTATING"].Value);
                if (elem.Attributes["NOSHADOW"] != null) em.NoShadow = Boolean.Parse(elem.Attributes["NOSHADOW"].Value);
                if (elem.Attributes["CLOCKWISE"] != null) em.ClockWise = Boolean.Parse(elem.Attributes["CLOCKWISE"].Value);
                if (elem.Attributes["COLOR"] != null) em.ElementColor = Int32.Parse(elem.Attributes["COLOR"].Value);
                if (elem.Attributes["SCALE"] != null)
                {
                    // SCALE is "x" or "x,y"; a lone value gets a y of 1, so "4" becomes (4, 1).
                    string[] scale = elem.Attributes["SCALE"].Value.Split(new char[]{','});
                    em.Scale = new Vector2(Single.Parse(scale[0], CultureInfo.InvariantCulture), scale.Length > 1 ? Single.Parse(scale[1], CultureInfo.InvariantCulture) : 1);
                }
                if (elem.Attributes["PARAMS"] != null)
                {
                    // PARAMS must hold two values, "from,to", e.g. "-1.5,1.5".
                    string[] param = elem.Attributes["PARAMS"].Value.Split(new char[]{','});
                    em.Params = new Vector2(Single.Parse(param[0], CultureInfo.InvariantCulture), Single.Parse(param[1], CultureInfo.InvariantCulture));
                }
                if (elem.Attributes["TEMPLATE"] != null)
                {
                    string template_name = elem.Attributes["TEMPLATE"].Value;
                    // An unknown template name is ignored, leaving the prefab's own ShapeTemplate
                    // in place.
                    if (m_arrCustomElements.ContainsKey(template_name))
                    {
                        GameObject template_go = m_arrCustomElements[template_name];
                        // A negative scale on the template mirrors the element: a template x scale
                        // of -1 flips the sign of the element's x scale and keeps its magnitude.
                        int scaleX = template_go.transform.localScale.x < 0 ? -1 : 1;
						int scaleY = template_go.transform.localScale.y < 0 ? -1 : 1;
                        em.ShapeTemplate = m_arrCustomElements[template_name];
                        var s = em.transform.localScale;
                        em.transform.localScale = new Vector2(s.x*scaleX, s.y*scaleY);
                    }
                }

                if (elem.Attributes["TEXT"] != null)
                {
                    string key = elem.Attributes["TEXT"].Value;
                    // A TEXT value starting with '$' is used as a PlayerPrefs key, '$' included,
                    // and the stored string is shown instead, or "0" if nothing is stored.
                    if (key[0] == '$')
                        key = PlayerPrefs.GetString(key, "0");

                    em.Text = key;
                }

                if (elem.Attributes["TEXTURE"] != null)
                {
                    string asset_path = elem.Attributes["TEXTURE"].Value;
                    // Loads a Sprite from Resources by path; Init draws it in place of the shape's
                    // own sprite.
                    em.Texture = Resources.Load<Sprite>(asset_path);
                }

                if (elem.Attributes["MOVEMENT"] != null)
                {
                    // MOVEMENT and TYPE are matched against the enum names ignoring case, so
                    // "movingblock" works.
                    em.Movement = (LevelElement.MovementType)Enum.Parse(typeof(LevelElement.MovementType), elem.Attributes["MOVEMENT"].Value, true);
                }

                em.Type = (LevelElement.ElementType)Enum.Parse(typeof(LevelElement.ElementType), elem.Attributes["TYPE"].Value, true);
                m_arrElements.Add(em);
            }
        }
    }

    /// <summary>
    /// Makes a fresh instance from the element prefab and copies the source's fields into it
    /// through CopyFrom. Update initializes it on a later frame.
    /// </summary>
    public void Add(LevelElement elem)
    {
        GameObject element = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement em = element.GetComponent<LevelElement>();
        em.CopyFrom(elem);
        m_arrElements.Add(em);
    }

    // Add elements before start of level or after
    private void AddBoundaryElements(float start, float end)
    {
        // LEVEL X
        GameObject element;
        // The opening label is skipped for challenge index 0, while the closing label always shows
        // the next index.
        if (MainLogic.ChallengeData.Index != 0)
        {
            element = Instantiate(LevelElementTemplate) as GameObject;
            LevelElement start_level_txt = element.GetComponent<LevelElement>();
            // The label sits half a unit above the window's lower edge. Its Scale.x of 30 becomes
            // a font size of 72 in Init.
            start_level_txt.Height = start + 0.5f;
            start_level_txt.Type = LevelElement.ElementType.Text;
            start_level_txt.Text = LocalizationExtension.L("LEVEL") + " " + MainLogic.ChallengeData.Index;
            start_level_txt.Scale = new Vector2(30, 1);
            start_level_txt.TextTemplate = LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
            start_level_txt.TextAlign = "left";
            m_arrElements.Add(start_level_txt);
        }

        // LEVEL X+1
        element = Instantiate(LevelElementTemplate) as GameObject;
        LevelElement end_level_txt = element.GetComponent<LevelElement>();
        // For example, an end of 210 puts "LEVEL x+1" at 193, which is 17 units below the window's
        // top.
        end_level_txt.Height = end - NEXT_LEVEL_OFFSET + 1;
        end_level_txt.Type = LevelElement.ElementType.Text;
        end_level_txt.Text = LocalizationExtension.L("LEVEL") + " " + (MainLogic.ChallengeData.Index+1);
        end_level_txt.Scale = new Vector2(30, 1);
        end_level_txt.TextTemplate = LevelElementTemplate.GetComponent<LevelElement>().TextTemplate;
        end_level_txt.TextAlign = "left";
        m_arrElements.Add(end_level_txt);

        // Coins
        if (SkinManager.HasVar("COINS") && !Boolean.Parse(SkinManager.GetVar("COINS"))) return;

        float heightMultiplier = 1.0f;
        if (SkinManager.IsLoaded() && SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            heightMultiplier = Single.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"), CultureInfo.InvariantCulture);
        }

        // Throws KeyNotFoundException if no shape prefab is named "Coin".
        GameObject coin_template = m_arrCustomElements["Coin"];
        // Coins start five units above the lower edge and repeat every 5 × multiplier units below
        // the end. With a window of 90 to 210 and a multiplier of 1, that gives 95, 100, … 205.
        for (float height = start + 5; height < end; height += 5*heightMultiplier)
        {
            element = Instantiate(LevelElementTemplate) as GameObject;
            LevelElement coin = element.GetComponent<LevelElement>();
            coin.Height = height;
            coin.Type = LevelElement.ElementType.Coin;
            coin.Scale = new Vector2(1, 1);
            coin.ShapeTemplate = coin_template;
            // Each coin sways between x -1.5 and 1.5 on an ease curve; its Speed of 2 becomes a
            // Duration of 100 in Init.
            coin.Params = new Vector2(-1.5f, 1.5f);
            coin.Movement = LevelElement.MovementType.Ease;
            coin.Speed = 2;
            m_arrElements.Add(coin);
        }
    }

    private void Update()
    {
        // Elements are initialized lazily, one pass per frame, so anything added after parsing is
        // picked up on the next frame.
        if (PopupManager.IsShowing()) return;
        if (m_arrElements == null) return;
        foreach (LevelElement element in m_arrElements)
        {
            if (!element.IsInitialized())
                element.Init();
        }

    }
}
