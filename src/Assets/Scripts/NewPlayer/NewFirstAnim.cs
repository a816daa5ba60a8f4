/*
 * Plays a scripted intro cutscene with timed tweens, particle effects, sounds and a caption box,
 * then requests the first battle from the server and hands control to the battle controller. Awake
 * caches scene references before Start launches the first scene coroutine. Each scene coroutine
 * animates its part and then calls SetClick with the next coroutine, so the player advances by
 * clicking the dialog button; two transitions (LV2 to Lv3, Lv8 to LV9) start the next scene
 * themselves. The last scene calls goFirstPk, whose response handler starts the battle with
 * SkipStartAni as its close handler. SkipStartAni, also wired to the skip button, shows the role
 * selection object and destroys this object.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NewFirstAnim : MonoBehaviour
{
	/// <summary>
	/// Runs before Start, so every cached reference exists before the first scene coroutine reads
	/// it.
	/// </summary>
	private void Awake()
	{
		this.InitObject();
	}

	private void Start()
	{
		this.StartFirstAn();
	}

	/// <summary>
	/// Resolves child objects by fixed hierarchy paths and assigns placeholder sprites. A missing
	/// path makes Find return null, and the chained GetComponent then throws, which stops
	/// initialisation at that point.
	/// </summary>
	private void InitObject()
	{
		// Looked up globally by scene path rather than under this object; SkipStartAni later
		// activates it.
		this.selectRoleGm = GameObject.Find("Window/login").transform.Find("selectMonsterNew").gameObject;
		// The skip button is wired here but stays hidden until LV9 shows it.
		this.skipBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.SkipStartAni));
		this.cloudLeft = base.transform.Find("AnimPart1/CloudLeft").GetComponent<Image>();
		this.cloudRight = base.transform.Find("AnimPart1/CloudRight").GetComponent<Image>();
		this.smallLong = base.transform.Find("AnimPart1/SmallLong").GetComponent<Image>();
		this.bigLong = base.transform.Find("AnimPart1/BigLong").GetComponent<Image>();
		this.seaSmall1 = base.transform.Find("AnimPart1/SeaSmall1").GetComponent<Image>();
		this.seaSmall2 = base.transform.Find("AnimPart1/SeaSmall2").GetComponent<Image>();
		this.talkBg = this.diaLog.transform.Find("whiteBg").GetComponent<Image>();
		this.talkText = this.diaLog.transform.Find("Walk").GetComponent<Text>();
		this.openEffectImage = this.openEffect.GetComponent<Image>();
		this.electric = this.openEffectImage.transform.Find("electric").gameObject;
		this.rain = this.openEffectImage.transform.Find("RainEffect").gameObject;
		this.leafEffect = this.openEffectImage.transform.Find("LeafEffect").gameObject;
		this.xiBaoEffect = this.openEffectImage.transform.Find("xiBaoEffect").gameObject;
		this.lightEffect = this.openEffectImage.transform.Find("Light").gameObject;
		this.pkFire = this.openEffectImage.transform.Find("PKFire").gameObject;
		this.part4Light = this.openEffectImage.transform.Find("Part4Light").gameObject;
		this.part4Smoke = this.openEffectImage.transform.Find("Part4Smoke").gameObject;
		this.zhuaZi = this.openEffectImage.transform.Find("ZhuaZi").gameObject;
		this.glass1 = base.transform.Find("AnimPart2/Glass1").GetComponent<Image>();
		this.glass2 = base.transform.Find("AnimPart2/Glass2").GetComponent<Image>();
		this.glass3 = base.transform.Find("AnimPart2/Glass3").GetComponent<Image>();
		this.flowerUp = base.transform.Find("AnimPart2/FlowerUp").GetComponent<Image>();
		this.hillLight = base.transform.Find("AnimPart2/HillLight").GetComponent<Image>();
		this.vinesGroup = base.transform.Find("AnimPart2/VinesGroup").GetComponent<RectTransform>();
		this.part2Cloud = base.transform.Find("AnimPart2/Cloud").GetComponent<Image>();
		this.xiBaoGroup = base.transform.Find("AnimPart3/XiBaoGroup");
		this.longxibao = base.transform.Find("AnimPart3/LongXiBao").gameObject;
		this.jingLingxibao = base.transform.Find("AnimPart3/JingLingXiBao").gameObject;
		this.longxibao2 = base.transform.Find("AnimPart3/LongXiBao2").GetComponent<Image>();
		this.jingLingxibao2 = base.transform.Find("AnimPart3/JingLingXiBao2").GetComponent<Image>();
		this.leftPanel = base.transform.Find("AnimPart3/LeftPanel");
		this.rightPanel = base.transform.Find("AnimPart3/RightPanel");
		this.zhuangChang = base.transform.Find("AnimPart3/ZhuanChang").GetComponent<Image>();
		this.longEffect = base.transform.Find("AnimPart3/LongEffect").GetComponent<Image>();
		this.jingLingEffect = base.transform.Find("AnimPart3/JingLingEffect").GetComponent<Image>();
		this.Part4ZhuangChang = base.transform.Find("AnimPart4/ZhuanChang").GetComponent<Image>();
		this.image1 = base.transform.Find("AnimPart4/Image1").GetComponent<Image>();
		this.image2 = base.transform.Find("AnimPart4/Image2").GetComponent<Image>();
		this.image3 = base.transform.Find("AnimPart4/Image3").GetComponent<Image>();
		this.image4 = base.transform.Find("AnimPart4/Image4").GetComponent<Image>();
		this.chain = base.transform.Find("AnimPart4/Chain").GetComponent<Image>();
		this.claw = base.transform.Find("AnimPart4/Claw").GetComponent<RectTransform>();
		// Each cell image gets the icon keyed by its 1-based position as a string, so child 0 uses
		// "1", child 1 uses "2", and so on.
		for (int i = 0; i < this.xiBaoGroup.childCount; i++)
		{
			this.xiBaoGroup.GetChild(i).GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon((i + 1).ToString(), false);
		}
		// Both panels must have at least three children; Lv8 also expects a ParticleSystem on
		// child 3 of each.
		this.leftPanel.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("79");
		this.leftPanel.GetChild(1).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("17");
		this.leftPanel.GetChild(2).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("28");
		this.rightPanel.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("71");
		this.rightPanel.GetChild(1).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("76");
		this.rightPanel.GetChild(2).GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel("136");
		this.image1.overrideSprite = JhUtils.getMonseterModel("79");
		this.image2.overrideSprite = JhUtils.getMonseterModel("122");
		this.image3.overrideSprite = JhUtils.getMonseterModel("118");
		this.image4.overrideSprite = JhUtils.getMonseterModel("9");
	}

	private void StartFirstAn()
	{
		base.StartCoroutine(this.Lv1());
	}

	/// <summary>
	/// First scene: starts the looping sea and creature motion, fades the overlay out, brings the
	/// clouds in, then triggers a thunder flash with the first caption before waiting for a click.
	/// </summary>
	private IEnumerator Lv1()
	{
		AppGlobal.UM.playBackMusic(this.surfAudio, 1f);
		this.transform.Find("AnimPart1").gameObject.SetActive(true);
		this.bg[0].overrideSprite = this.bgList[0];
		// Infinite Yoyo loops (-1) keep these offsets going for as long as the objects live. Each
		// target is the current position plus an offset, so the motion centres on the authored
		// layout.
		this.seaSmall1.rectTransform.DOLocalMoveY(this.seaSmall1.rectTransform.localPosition.y + 40f, 2.5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.seaSmall1.rectTransform.DOLocalMoveX(this.seaSmall1.rectTransform.localPosition.x + 60f, 2.2f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.seaSmall2.rectTransform.DOLocalMoveY(this.seaSmall2.rectTransform.localPosition.y + 30f, 1.8f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.seaSmall2.rectTransform.DOLocalMoveX(this.seaSmall2.rectTransform.localPosition.x - 50f, 1.4f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.seaImages[0].rectTransform.DOLocalMoveY(this.seaImages[0].rectTransform.localPosition.y + 20f, 2.4f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		// Runs in parallel with this coroutine and cycles the small creature's frames.
		base.StartCoroutine(this.SmallLongAnim());
		yield return new WaitForSeconds(0.6f);
		this.openEffect.transform.Find("CloudEffect").gameObject.SetActive(true);
		// The overlay is tinted white and faded to transparent over the same 2.3 s, uncovering the
		// scene.
		this.openEffectImage.DOColor(Color.white, 2.3f);
		this.openEffectImage.DOFade(0f,2.3f);
		// The 2.3 s delay lets the clouds fade in only after the overlay has cleared. The idle
		// loops start in OnComplete, so their offsets are taken from the position at that moment.
		this.cloudLeft.DOFade(1f, 2f).SetDelay(2.3f).OnComplete(delegate()
		{
			this.cloudLeft.rectTransform.DOScale(1.04f, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.cloudLeft.rectTransform.DOLocalMoveY(this.cloudLeft.rectTransform.localPosition.y + 7f, 2f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.cloudLeft.rectTransform.DOLocalMoveX(this.cloudLeft.rectTransform.localPosition.x - 5f, 2.2f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		this.cloudRight.DOFade(1f, 2f).SetDelay(2.3f).OnComplete(delegate()
		{
			this.cloudRight.rectTransform.DOScale(1.045f, 2.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.cloudRight.rectTransform.DOLocalMoveY(this.cloudRight.rectTransform.localPosition.y + 9f, 1.8f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.cloudRight.rectTransform.DOLocalMoveX(this.cloudRight.rectTransform.localPosition.x + 5f, 1.1f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		yield return new WaitForSeconds(3f);
		AppGlobal.UM.playAudio(this.bigThunderAudio, true);
		AppGlobal.UM.playAudio(this.rainAudio, false);
		this.ChangeTalk("在古老的澄海遗迹,有一片神秘群岛....", false, false);
		this.rain.SetActive(true);
		this.electric.SetActive(true);
		// Lightning flash: the overlay turns fully white in 0.2 s, holds for 0.3 s, then fades out
		// over 1 s.
		this.openEffectImage.DOColor(Color.white,0.2f).OnComplete(delegate()
		{
			this.openEffectImage.DOFade(0f, 1f).SetDelay(0.3f);
		});
		// The clouds darken to a grey and then pulse forever between that grey and a lighter one.
		// The left and right clouds use different periods (1.1 s and 1.4 s), so they drift out of
		// step.
		this.cloudLeft.DOColor(new Color(0.64705884f, 0.64705884f, 0.64705884f, 1f), 1.5f).OnComplete(delegate()
		{
			this.cloudLeft.DOColor(new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f), 1.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		this.cloudRight.DOColor(new Color(0.64705884f, 0.64705884f, 0.64705884f, 1f), 1.5f).OnComplete(delegate()
		{
			this.cloudRight.DOColor(new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f), 1.4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		yield return new WaitForSeconds(3f);
		this.SetClick(this.Lv1Take2(), true);
		yield break;
	}

	/// <summary>
	/// Bobs the sprite and swaps its frame every 0.1 s through indices 0, 1, 2, 0. smallLongSprite
	/// needs at least three entries. The loop never exits on its own; like every coroutine here, it
	/// ends only when this component's object is deactivated or destroyed.
	/// </summary>
	private IEnumerator SmallLongAnim()
	{
		this.smallLong.rectTransform.DOLocalMoveY(this.smallLong.rectTransform.localPosition.y + 10f, 0.8f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		int i = 0;
		while (true)
		{
			yield return new WaitForSeconds(0.1f);
			this.smallLong.overrideSprite = this.smallLongSprite[i];
			i++;
			if (i > 2)
			{
				i = 0;
			}
		}
	}

	private IEnumerator Lv1Take2()
	{
		yield return new WaitForSeconds(0.2f);
		this.ChangeTalk("岛屿中生存着各种不可思议的生物。", false, false);
		yield return new WaitForSeconds(1.5f);
		this.SetClick(this.LV2(), true);
		yield break;
	}

	/// <summary>
	/// Runs its whole chain in nested tween callbacks and ends its own coroutine at once. No click
	/// listener is set, so clicks do nothing until Lv3 starts from the innermost callback.
	/// </summary>
	private IEnumerator LV2()
	{
		AppGlobal.UM.playAudio(this.loongAudio, true);
		yield return new WaitForSeconds(0.1f);
		this.seaImages[1].gameObject.SetActive(true);
		this.seaImages[1].DOFade(1f, 1f);
		this.bigLong.DOFade(1f, 0.1f);
		this.bigLong.rectTransform.DOLocalMove(new Vector3(1141f, 738f), 0.7f, false).SetEase(Ease.InSine);
		// The negative x scale mirrors the creature while it shrinks away. Scale is reset to one
		// before it dives to (0, -116).
		this.bigLong.rectTransform.DOScale(new Vector3(-0.4f, 0.4f, 1f), 0.7f).OnComplete(delegate()
		{
			this.bigLong.rectTransform.localScale = Vector3.one;
			this.bigLong.rectTransform.DOLocalMove(new Vector3(0f, -116f), 0.3f, false).SetEase(Ease.InSine).OnComplete(delegate()
			{
				AppGlobal.UM.playAudio(this.bigThunderAudio, false);
				// Turning the effect off and on again restarts it for this second strike.
				this.electric.SetActive(false);
				this.electric.SetActive(true);
				this.openEffectImage.DOColor(Color.white,0.2f).OnComplete(delegate()
				{
					this.electric.SetActive(false);
					this.openEffectImage.DOFade(0f, 1f).SetDelay(0.1f).OnComplete(delegate()
					{
						// Sets the overlay to transparent black before fading it in, so the screen
						// goes to black. The next scene starts only once it is fully covered.
						this.openEffectImage.color = new Color(0f, 0f, 0f, 0f);
						this.openEffectImage.DOFade(1f, 0.9f).SetEase(Ease.InOutSine).SetDelay(0.1f).OnComplete(delegate()
						{
							base.StartCoroutine(this.Lv3());
						});
						this.rain.SetActive(false);
					});
				});
			});
		});
		yield break;
	}

	/// <summary>
	/// Second scene: swaps the background and parts while the screen is black, then fades the
	/// overlay out to reveal the island.
	/// </summary>
	private IEnumerator Lv3()
	{
		AppGlobal.UM.playBackMusic(this.part2MusicAudio, 1f);
		// Passes a null clip with the loop flag set; SkipStartAni makes the same call before
		// leaving.
		AppGlobal.UM.playAudio(null, true);
		yield return new WaitForSeconds(0.1f);
		this.transform.Find("AnimPart1").gameObject.SetActive(false);
		this.transform.Find("AnimPart2").gameObject.SetActive(true);
		this.transform.Find("AnimPart3").gameObject.SetActive(true);
		// bg[0] is the single background whose sprite is swapped. bgList indices 0 to 3 are used
		// across the scenes, so it needs four entries.
		this.bg[0].overrideSprite = this.bgList[1];
		this.openEffectImage.DOFade(0f, 1f);
		this.leafEffect.SetActive(true);
		// DOLocalMoveX takes absolute targets, so each grass piece sways between its authored x
		// and the fixed value. Staggered delays and periods keep the pieces out of step.
		this.glass1.rectTransform.DOLocalMoveX(25f, 2.5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.glass1.rectTransform.DOScaleY(1.03f, 1.25f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);
		this.glass2.rectTransform.DOLocalMoveX(25f, 2.9f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.15f);
		this.glass2.rectTransform.DOScaleY(1.03f, 1.35f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo).SetDelay(0.15f);
		this.glass3.rectTransform.DOLocalMoveX(-20f, 3.4f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.3f);
		this.glass3.rectTransform.DOScaleY(1.03f, 1.5f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo).SetDelay(0.3f);
		this.part2Cloud.rectTransform.DOScale(1.04f, 4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.part2Cloud.rectTransform.DOLocalMoveX(245f, 5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.flowerUp.rectTransform.DORotate(new Vector3(0f, 0f, -2.5f), 2f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		for (int i = 0; i < this.vinesGroup.childCount; i++)
		{
			// Random durations between 1 and 1.5 s keep the vines from swaying in unison.
			this.vinesGroup.GetChild(i).DORotate(new Vector3(0f, 0f, this.vinesGroup.GetChild(i).rotation.z - 8f), Random.Range(1f, 1.5f), RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		}
		yield return new WaitForSeconds(1f);
		this.ChangeTalk("这片岛屿在26亿年前便已存在这里，在此之前，没有任何生物的踪迹。", false, false);
		yield return new WaitForSeconds(1f);
		this.SetClick(this.Lv4(), true);
		yield break;
	}

	private IEnumerator Lv4()
	{
		yield return new WaitForSeconds(0.1f);
		AppGlobal.UM.playAudio(this.xibaoUpAudio, false);
		this.xiBaoEffect.SetActive(true);
		this.lightEffect.SetActive(true);
		this.hillLight.DOFade(1f, 2f);
		yield return new WaitForSeconds(2f);
		this.ChangeTalk("那时候只存在一种生命，那便是——— <size=45>细胞</size>。", false, false);
		yield return new WaitForSeconds(1f);
		this.SetClick(this.Part2Talk3(), true);
		yield break;
	}

	private IEnumerator Part2Talk3()
	{
		yield return new WaitForSeconds(0.2f);
		this.ChangeTalk("在漫长的时间演变中，岛屿中的细胞发生了进化，甚至变异。", false, false);
		yield return new WaitForSeconds(1.5f);
		this.SetClick(this.Lv5(), true);
		yield break;
	}

	/// <summary>
	/// Spawns the cells one after another, so each appears to rise from one point into its authored
	/// layout.
	/// </summary>
	private IEnumerator Lv5()
	{
		yield return new WaitForSeconds(0.5f);
		AppGlobal.UM.playAudio(this.xibaoBornLightAudio, false);
		for (int i = 0; i < this.xiBaoGroup.childCount; i++)
		{
			Image img = this.xiBaoGroup.GetChild(i).GetComponent<Image>();
			// Delay 0.1*i plus duration 2 - 0.1*i always ends at 2 s. For example, child 3 starts
			// at 0.3 s, runs 1.7 s and finishes with the rest. The durations stay positive only
			// while there are fewer than 20 children.
			img.DOFade(1f, 2f - i * 0.1f).SetEase(Ease.InSine).SetDelay(i * 0.1f);
			// The authored position is read before the next line overwrites it, so it can serve as
			// the move target.
			Vector3 targetPos = img.transform.localPosition;
			img.transform.localPosition = new Vector3(0f, -380f, 0f);
			img.transform.localScale = Vector3.zero;
			img.rectTransform.DOScale(Vector3.one, 2f - i * 0.1f).SetEase(Ease.OutSine).SetDelay(i * 0.1f);
			img.rectTransform.DOLocalMove(targetPos, 2f - i * 0.1f, false).SetDelay(i * 0.1f).SetEase(Ease.OutSine);
			// Each cell expects a ParticleSystem on its first child.
			img.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
		}
		this.leafEffect.GetComponent<ParticleSystem>().Stop();
		this.zhuangChang.DOFade(1f, 2f);
		yield return new WaitForSeconds(0.5f);
		this.ChangeTalk("这些神秘的细胞会通过不同的组合，进行 <size=45>繁殖</size>、<size=45>合成</size>。", false, false);
		yield return new WaitForSeconds(1.5f);
		for (int i = 0; i < this.xiBaoGroup.childCount; i++)
		{
			// The integer Random.Range excludes its upper bound, so each offset is -10 to 9 units.
			// The offset is picked once, so each cell yoyos between two fixed points.
			this.xiBaoGroup.GetChild(i).DOLocalMove(new Vector3(this.xiBaoGroup.GetChild(i).localPosition.x + (float)Random.Range(-10, 10), this.xiBaoGroup.GetChild(i).localPosition.y + (float)Random.Range(-10, 10), 0f), Random.Range(1.4f, 2f), false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		}
		this.leafEffect.SetActive(false);
		this.lightEffect.GetComponent<ParticleSystem>().Stop();
		this.xiBaoEffect.GetComponent<ParticleSystem>().Stop();
		this.SetClick(this.Lv6(), true);
		yield break;
	}

	/// <summary>
	/// Keeps only cells 3 and 6, which need at least seven children in the group. It animates them
	/// into the two named cell objects, bursts them away, and brings in the two monster panels.
	/// </summary>
	private IEnumerator Lv6()
	{
		this.lightEffect.SetActive(false);
		this.xiBaoEffect.SetActive(false);
		this.transform.Find("AnimPart2").gameObject.SetActive(false);
		this.bg[0].overrideSprite = this.bgList[2];
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < this.xiBaoGroup.childCount; i++)
		{
			Image img = this.xiBaoGroup.GetChild(i).GetComponent<Image>();
			// Kills the jitter loop on the cell's transform so the later moves on cells 3 and 6
			// are not fought by it.
			this.xiBaoGroup.GetChild(i).DOKill(false);
			if (i != 6 && i != 3)
			{
				img.DOFade(0f, 0.8f);
				img.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
			}
		}
		Image longImage = this.xiBaoGroup.GetChild(6).GetComponent<Image>();
		Image jingLingImage = this.xiBaoGroup.GetChild(3).GetComponent<Image>();
		jingLingImage.transform.DOLocalMove(new Vector3(245f, 20f),1.3f, false);
		longImage.transform.DOLocalMove(new Vector3(-245f, 20f), 1.3f, false);
		this.longxibao.GetComponent<Image>().DOFade(1f, 1f).SetDelay(0.5f);
		this.jingLingxibao.GetComponent<Image>().DOFade(1f, 1f).SetDelay(0.5f);
		this.longxibao2.GetComponent<Image>().DOFade(1f, 1f).SetDelay(0.5f);
		this.jingLingxibao2.GetComponent<Image>().DOFade(1f, 1f).SetDelay(0.5f);
		this.zhuangChang.DOFade(0f, 1f);
		yield return new WaitForSeconds(0.5f);
		this.ChangeTalk("从而产生出更为神奇的生物，并且不同的生物，会有着各自不同的强大 <size=45>技能</size> 能力。", false, false);
		yield return new WaitForSeconds(1.5f);
		AppGlobal.UM.playAudio(this.xiBaoZhuanMonAudio, false);
		this.longxibao.GetComponent<Image>().DOFade(0f, 0.5f);
		// All four named objects and the two kept cells fly outward to x = ±340 while fading over
		// 0.5 s.
		this.longxibao.transform.DOLocalMove(new Vector3(-340f, 35f, 0.5f), 0.5f, false);
		this.jingLingxibao.GetComponent<Image>().DOFade(0f, 0.5f);
		this.jingLingxibao.transform.DOLocalMove(new Vector3(340f, 35f, 0.5f), 0.5f, false);
		this.longxibao2.GetComponent<Image>().DOFade(0f, 0.5f);
		this.longxibao2.transform.DOLocalMove(new Vector3(-340f, 35f, 0.5f), 0.5f, false);
		this.jingLingxibao2.GetComponent<Image>().DOFade(0f, 0.5f);
		this.jingLingxibao2.transform.DOLocalMove(new Vector3(340f, 35f, 0.5f), 0.5f, false);
		longImage.transform.DOLocalMove(new Vector3(-340f, 35f, 0.5f), 0.5f, false);
		longImage.DOFade(0f, 0.5f);
		jingLingImage.transform.DOLocalMove(new Vector3(340f, 35f, 0.5f), 0.5f, false);
		jingLingImage.DOFade(0f, 0.5f);
		this.longxibao.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
		this.jingLingxibao.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
		longImage.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
		jingLingImage.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(0.6f);
		AppGlobal.UM.playBackMusic(this.part3Music, 0.5f);
		this.leftPanel.gameObject.SetActive(true);
		this.rightPanel.gameObject.SetActive(true);
		for (int i = 0; i < 3; i++)
		{
			this.leftPanel.GetChild(i).GetComponent<Image>().DOFade(1f, 0.5f);
		}
		for (int i = 0; i < 3; i++)
		{
			this.rightPanel.GetChild(i).GetComponent<Image>().DOFade(1f, 0.5f);
		}
		this.leftPanel.DOLocalMove(new Vector3(-300f, 40f),0.8f, false);
		// The drift loops start only after the entry move ends. Each random target is chosen once,
		// so every panel yoyos between its centre and one fixed point.
		this.rightPanel.DOLocalMove(new Vector3(300f, 40f), 0.8f, false).OnComplete(delegate()
		{
			this.leftPanel.DOLocalMove(new Vector3((float)(-300 + Random.Range(-9, 9)), (float)(40 + Random.Range(-7, 7))), 3f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.rightPanel.DOLocalMove(new Vector3((float)(300 + Random.Range(-9, 9)), (float)(40 + Random.Range(-7, 7))), 3f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		yield return new WaitForSeconds(1.5f);
		// Clears the caption first. The new line shows 0.5 s after its own call, 0.7 s after the
		// clear, so the 0.3 s fade-out has finished by then.
		this.ChangeTalk(string.Empty, false, false);
		yield return new WaitForSeconds(0.2f);
		this.ChangeTalk("他们不会生病，不会衰老。生存和死亡，对于他们来说都只是一个轮回。", false, false);
		yield return new WaitForSeconds(2f);
		this.SetClick(this.Lv7(), true);
		yield break;
	}

	/// <summary>
	/// Hides the whole cell group and starts the two glowing effects, each oscillating around a
	/// point slightly randomised on each side.
	/// </summary>
	private IEnumerator Lv7()
	{
		this.xiBaoGroup.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		AppGlobal.UM.playAudio(this.upProwerAudio, false);
		this.longEffect.DOFade(1f, 0.5f);
		this.longEffect.rectTransform.DOLocalMove(new Vector3((float)(-200 + Random.Range(-5, 5)), (float)(120 + Random.Range(-5, 5)), 0f), 0.5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.jingLingEffect.DOFade(1f, 0.5f);
		this.jingLingEffect.rectTransform.DOLocalMove(new Vector3((float)(200 + Random.Range(-5, 5)), (float)(120 + Random.Range(-5, 5)), 0f), 0.5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.ChangeTalk("经过数百万年的演化，这些生物逐渐有了战斗意识。", false, false);
		yield return new WaitForSeconds(1f);
		this.SetClick(this.Lv8(), true);
		yield break;
	}

	/// <summary>
	/// Pushes the panels out and fades them, then plays three clashes between the two effects.
	/// After the last clash it starts LV9 itself instead of waiting for a click.
	/// </summary>
	private IEnumerator Lv8()
	{
		this.transform.Find("AnimPart4").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		this.leftPanel.GetChild(3).GetComponent<ParticleSystem>().Stop();
		this.rightPanel.GetChild(3).GetComponent<ParticleSystem>().Stop();
		this.leftPanel.DOLocalMove(new Vector3(-400f, 20f),0.5f, false);
		this.rightPanel.DOLocalMove(new Vector3(400f, 20f), 0.5f, false);
		for (int i = 0; i < 3; i++)
		{
			this.leftPanel.GetChild(i).GetComponent<Image>().DOFade(0f, 0.5f);
		}
		for (int j = 0; j < 3; j++)
		{
			this.rightPanel.GetChild(j).GetComponent<Image>().DOFade(0f, 0.5f);
		}
		// The effects enlarge to 1.4 while the panels leave.
		this.longEffect.rectTransform.DOScale(1.4f, 0.5f);
		this.jingLingEffect.rectTransform.DOScale(1.4f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		this.ChangeTalk("它们对这片岛屿的秘密，开始有着强烈的追求", false, false);
		yield return new WaitForSeconds(0.5f);
		// Removes the oscillation loops (passing complete=true) so the clash moves below own the x
		// position.
		this.longEffect.rectTransform.DOKill(true);
		this.jingLingEffect.rectTransform.DOKill(true);
		int time = 3;
		this.longEffect.rectTransform.DOLocalMoveX(-300f, 0.4f, false);
		this.jingLingEffect.rectTransform.DOLocalMoveX(300f, 0.4f, false);
		// Each round waits 0.5 s, then a random 0.45 to 0.55 s delay, then a 0.15 s rush to x =
		// ±70. The coroutine waits that delay plus 0.15 s, so the impact sound and fire coincide
		// with arrival. A round therefore takes about 1.15 s, about 3.45 s for all three.
		while (time > 0)
		{
			yield return new WaitForSeconds(0.5f);
			float WaitTime = Random.Range(0.45f, 0.55f);
			this.longEffect.rectTransform.DOLocalMoveX(-70f, 0.15f, false).SetEase(Ease.InSine).SetDelay(WaitTime);
			this.jingLingEffect.rectTransform.DOLocalMoveX(70f, 0.15f, false).SetEase(Ease.InSine).SetDelay(WaitTime);
			yield return new WaitForSeconds(WaitTime + 0.15f);
			AppGlobal.UM.playAudio(this.pkBlomAudio, false);
			AppGlobal.UM.playAudio(this.pkBlomAudio2, false);
			this.pkFire.SetActive(false);
			// Toggling off then on restarts the fire effect on every hit.
			this.pkFire.SetActive(true);
			this.Part4ZhuangChang.color = new Color(1f, 1f, 1f, 0.8f);
			this.Part4ZhuangChang.DOFade(0f, 0.3f);
			this.longEffect.rectTransform.DOLocalMoveX(-300f, 0.5f, false).SetEase(Ease.OutSine);
			this.jingLingEffect.rectTransform.DOLocalMoveX(300f, 0.5f, false).SetEase(Ease.OutSine);
			time--;
			if (time == 0)
			{
				this.ChangeTalk(string.Empty, false, false);
				// The overlay is still black with zero alpha from LV2 and Lv3, so this fades the
				// screen to black before LV9 swaps scenes.
				this.openEffectImage.DOFade(1f, 0.7f);
				base.StartCoroutine(this.LV9());
			}
		}
		yield break;
	}

	/// <summary>
	/// Fourth scene: after the black cover completes (0.7 s fade, 0.75 s wait), hides part 3, sets
	/// the last background and reveals the food-chain images. From here the skip button is
	/// available.
	/// </summary>
	private IEnumerator LV9()
	{
		AppGlobal.UM.playBackMusic(this.part4Music, 0.5f);
		yield return new WaitForSeconds(0.75f);
		this.skipBtn.gameObject.SetActive(true);
		this.transform.Find("AnimPart3").gameObject.SetActive(false);
		this.bg[0].overrideSprite = this.bgList[3];
		this.openEffectImage.DOFade(0f, 0.7f);
		this.part4Light.SetActive(true);
		this.part4Smoke.SetActive(true);
		this.image1.DOFade(1f, 0.4f);
		this.image1.rectTransform.DOLocalMoveY(-220f, 1.9f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.image1.rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
		this.image2.DOFade(1f, 0.4f);
		// Each scale target adds 0.03 to the current y scale, so the pulse is relative to whatever
		// scale was authored.
		this.image2.transform.DOScaleY(this.image2.transform.localScale.y + 0.03f, 1.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.image3.DOFade(1f, 0.4f);
		this.image3.transform.DOScaleY(this.image3.transform.localScale.y + 0.03f, 1.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.image4.DOFade(1f, 0.4f);
		this.image4.transform.DOScaleY(this.image4.transform.localScale.y + 0.03f, 1.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.chain.DOFade(1f, 0.4f);
		this.chain.rectTransform.DOAnchorPosX(-450f, 3f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		this.chain.transform.DOScale(1.04f, 4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		// FastBeyond360 rotates directly to the -5 degree z target, and the loop rocks the chain
		// back and forth.
		this.chain.transform.DORotate(new Vector3(0f, 0f, -5f), 3f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		yield return new WaitForSeconds(0.3f);
		this.ChangeTalk("他们终生遵循这个岛屿弱肉强食的<size=45>【食物链】</size>法则。", false, false);
		yield return new WaitForSeconds(1f);
		this.SetClick(this.Part4Talk2(), true);
		yield break;
	}

	private IEnumerator Part4Talk2()
	{
		yield return new WaitForSeconds(0.2f);
		this.ChangeTalk("在无穷尽的战斗中不断进化，踏在敌人的尸体上攀登食物链。", false, false);
		yield return new WaitForSeconds(1.5f);
		this.SetClick(this.Lv10(), true);
		yield break;
	}

	/// <summary>
	/// Stops the part 4 particles, flashes the transition image, and raises the claw with a bounce
	/// before starting its idle sway.
	/// </summary>
	private IEnumerator Lv10()
	{
		this.image1.rectTransform.GetChild(0).GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(0.1f);
		this.Part4ZhuangChang.DOFade(1f, 1.2f);
		this.part4Light.GetComponent<ParticleSystem>().Stop();
		this.part4Smoke.GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(0.6f);
		this.ChangeTalk("只有真正达到食物链顶端的生物，才能获得岛屿的秘密.", false, false);
		AppGlobal.UM.playAudio(this.showHandAudio, false);
		// OutBack overshoots slightly before settling at y = 173. The bob then runs between 173
		// and 213, because it reads the anchored position after the rise.
		this.claw.DOAnchorPosY(173f, 0.7f, false).SetEase(Ease.OutBack).OnComplete(delegate()
		{
			this.claw.DOAnchorPosY(this.claw.anchoredPosition.y + 40f, 1.8f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			// Rotates first to -10 degrees, then loops between -10 and 10.
			this.claw.DORotate(new Vector3(0f, 0f, -10f), 1.5f, RotateMode.Fast).OnComplete(delegate()
			{
				this.claw.DORotate(new Vector3(0f, 0f, 10f), 3f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			});
		});
		yield return new WaitForSeconds(1.5f);
		this.part4Light.SetActive(false);
		this.part4Smoke.SetActive(false);
		this.SetClick(this.Lv11(), true);
		yield break;
	}

	/// <summary>
	/// Final scene: the claw winds up, slashes off screen with a red flash that turns black, then
	/// the cutscene objects are hidden and the battle request is sent.
	/// </summary>
	private IEnumerator Lv11()
	{
		yield return new WaitForSeconds(0.2f);
		this.ChangeTalk("这里就是<size=45>【达尔文进化岛】</size>！！", false, false);
		yield return new WaitForSeconds(1.5f);
		// Passing false stops the idle loops where they are, so the wind-up starts from the
		// current pose.
		this.claw.DOKill(false);
		this.claw.DORotate(new Vector3(0f, 0f, 90f), 0.5f, RotateMode.Fast).SetEase(Ease.InSine);
		this.claw.DOAnchorPos(new Vector2(-40f, 304f), 0.4f, false);
		this.claw.DOScale(1.3f, 0.4f);
		yield return new WaitForSeconds(0.6f);
		this.ChangeTalk(string.Empty, false, false);
		this.claw.DOScale(1.4f, 0.1f);
		AppGlobal.UM.playAudio(this.endHouAudio, false);
		AppGlobal.UM.playAudio(this.endZhuaAudio, false);
		this.claw.DORotate(new Vector3(0f, 0f, -120f), 0.2f, RotateMode.FastBeyond360).SetEase(Ease.Flash);
		this.claw.DOAnchorPos(new Vector2(-840f, -24f), 0.2f, false).SetEase(Ease.Flash);
		this.zhuaZi.SetActive(true);
		// Red with zero alpha; it flashes to 0.9 after 0.15 s, then turns black over 0.5 s.
		this.openEffectImage.color = new Color(1f, 0f, 0f, 0f);
		this.openEffectImage.DOFade(0.9f, 0.1f).SetDelay(0.15f).OnComplete(delegate()
		{
			this.openEffectImage.DOColor(Color.black, 0.5f).OnComplete(delegate()
			{
			});
		});
		// If SkipStartAni ran during this wait, the object is destroyed 0.22 s later and this
		// coroutine stops with it, so goFirstPk is not reached.
		yield return new WaitForSeconds(2f);
		this.transform.Find("AnimPart4").gameObject.SetActive(false);
		this.transform.Find("Bg").gameObject.SetActive(false);
		this.skipBtn.gameObject.SetActive(false);
		this.goFirstPk();
		yield break;
	}

	/// <summary>
	/// Public and repeatable: the reload object is hidden while the request is pending and shown
	/// again by the handler on a connection error. Posts an empty form to the server action and
	/// receives the reply in getFirstPkLogo_resultHandler.
	/// </summary>
	public void goFirstPk()
	{
		this.pkReLoadClickGm.SetActive(false);
		AppGlobal.UM.loding.showLoding();
		HtppUtil htppUtil = new HtppUtil();
		WWWForm param = new WWWForm();
		htppUtil.resultHandler += this.getFirstPkLogo_resultHandler;
		htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getFirstPkLogo, param);
	}

	/// <summary>
	/// Closes the loading indicator before any branch, so every outcome leaves it closed. A
	/// connection error shows the reload object and a message. A null body only logs. A state other
	/// than "1" shows the server's msg field. Only state "1" starts the battle.
	/// </summary>
	private void getFirstPkLogo_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.pkReLoadClickGm.SetActive(true);
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		// waitGoTk is invoked by name 1.5 s later, so renaming that method breaks this call
		// without a compile error. Because the Invoke is scheduled on this component, it is
		// dropped if the object is destroyed before then.
		this.Invoke("waitGoTk", 1.5f);
		string[] arr = new string[]
		{
			string.Empty,
			string.Empty
		};
		// The flag is set before startPK so the controller sees it from the start. SkipStartAni is
		// passed as the close handler, so closing the battle also leaves this cutscene.
		AppGlobal.UM.PC.isFirstAnimator = true;
		AppGlobal.UM.PC.startPK(jd, arr, new PKControl.PkCloseHandle(this.SkipStartAni), 0, 0);
	}

	/// <summary>
	/// Shared exit for the skip button and the end of the battle. It passes a null clip with the
	/// loop flag, activates the role selection object, and destroys this object 0.22 s later.
	/// Coroutines and pending Invokes on this component stop with the destruction.
	/// </summary>
	public void SkipStartAni()
	{
		AppGlobal.UM.playAudio(null, true);
		AppGlobal.UM.setActiveForAnim(this.selectRoleGm, true, 0f, true);
		Object.Destroy(base.gameObject, 0.22f);
	}

	/// <summary>
	/// Clears isGoPkAnim while the guide runs. The guide's callback sets it back to true; if pkStop
	/// was set in the meantime, it clears pkStop and calls animOver.
	/// </summary>
	private void waitGoTk()
	{
		AppGlobal.UM.PC.isGoPkAnim = false;
		AppGlobal.UM.newPlayerGuide.firstPk(new Talk.mHandle(delegate()
		{
			AppGlobal.UM.PC.isGoPkAnim = true;
			if (AppGlobal.UM.PC.pkStop)
			{
				AppGlobal.UM.PC.pkStop = false;
				AppGlobal.UM.PC.animOver();
			}
		}));
	}

	/// <summary>
	/// Arms the dialog button to start the given coroutine on the next click and shows the click
	/// prompt. Passing this.Lv1Take2() and the like only creates the iterator; nothing in it runs
	/// until ChangeNext starts it.
	/// </summary>
	private void SetClick(IEnumerator id, bool isNullTalk)
	{
		this.diaLogBt.onClick.AddListener(delegate()
		{
			this.ChangeNext(id, isNullTalk);
		});
		this.clickEffect.SetActive(true);
	}

	/// <summary>
	/// Removes all listeners before starting the next coroutine, so one click cannot start the same
	/// iterator twice. StartCoroutine runs a coroutine up to its first yield immediately, and every
	/// scene reaches its own SetClick only after a yield, so the new listener is never removed
	/// here.
	/// </summary>
	private void ChangeNext(IEnumerator ie, bool isNullTalk)
	{
		if (isNullTalk)
		{
			this.ChangeTalk(string.Empty, false, false);
		}
		this.diaLogBt.onClick.RemoveAllListeners();
		this.clickEffect.SetActive(false);
		base.StartCoroutine(ie);
	}

	/// <summary>
	/// An empty string fades the caption out and clears it. Any other text is stored and shown 0.5
	/// s later through an Invoke by name. If two texts arrive within that delay, both Invokes show
	/// only the later one. isMan and isHand do not affect the result.
	/// </summary>
	private void ChangeTalk(string tk, bool isMan, bool isHand = false)
	{
		// Captions are compared by value, so string.Empty and "" both take the clearing branch.
		if (tk == string.Empty)
		{
			this.FadeTalk(true, true);
		}
		else
		{
			this.newTalks = tk;
			base.Invoke("ShowNewTalk", 0.5f);
		}
	}

	private void ShowNewTalk()
	{
		// Shows whatever text was stored last, then fades the box back to full opacity.
		this.talkText.text = this.newTalks;
		this.FadeTalk(false, false);
	}

	/// <summary>
	/// With isNull set, both parts fade out in 0.3 s, and the text is emptied once the fade
	/// completes; isFade is ignored. Otherwise the box and text go to 0.2 alpha when isFade is
	/// true, or to full white and opacity when it is false.
	/// </summary>
	private void FadeTalk(bool isFade, bool isNull)
	{
		if (isNull)
		{
			this.talkBg.DOFade(0f, 0.3f);
			this.talkText.DOFade(0f, 0.3f).OnComplete(delegate()
			{
				this.talkText.text = string.Empty;
			});
			return;
		}
		if (isFade)
		{
			this.talkBg.DOColor(new Color(1f, 1f, 1f, 0.2f), 0.5f);
			this.talkText.DOFade(0.2f, 0.5f);
		}
		else
		{
			this.talkBg.DOColor(Color.white, 0.5f);
			this.talkText.DOFade(1f, 0.5f);
		}
	}

	private GameObject selectRoleGm;

	public GameObject pkReLoadClickGm;

	public Button skipBtn;

	public GameObject openEffect;

	/// <summary>
	/// Image on openEffect, used as the full-screen flash and fade layer throughout the scenes. Its
	/// color is reset to white, black or red before each use.
	/// </summary>
	private Image openEffectImage;

	private Image cloudRight;

	private Image cloudLeft;

	/// <summary>
	/// Index 1 is activated and faded in by LV2, so at least two entries are needed.
	/// </summary>
	public Image[] seaImages;

	private Image smallLong;

	private Image bigLong;

	private Image seaSmall1;

	private Image seaSmall2;

	public Image[] bg;

	private Image glass3;

	private Image glass2;

	private Image glass1;

	private Image lightGround;

	private Image part2Cloud;

	private Image hillLight;

	private Image flowerUp;

	private RectTransform vinesGroup;

	private Transform xiBaoGroup;

	private GameObject longxibao;

	private GameObject jingLingxibao;

	private Transform leftPanel;

	private Transform rightPanel;

	private Image zhuangChang;

	private Image longEffect;

	private Image jingLingEffect;

	private Image longxibao2;

	private Image jingLingxibao2;

	private Image Part4ZhuangChang;

	private Image image1;

	private Image image2;

	private Image image3;

	private Image image4;

	private Image chain;

	private RectTransform claw;

	public Sprite[] bgList;

	/// <summary>
	/// Frames cycled by SmallLongAnim; indices 0 to 2 are used.
	/// </summary>
	public Sprite[] smallLongSprite;

	public GameObject diaLog;

	private Image talkBg;

	private Text talkText;

	/// <summary>
	/// Its listeners are managed only by SetClick and ChangeNext, so at most one pending next-scene
	/// action is attached at a time.
	/// </summary>
	public Button diaLogBt;

	/// <summary>
	/// Click prompt shown while a listener is armed and hidden once the player advances.
	/// </summary>
	public GameObject clickEffect;

	private GameObject electric;

	private GameObject rain;

	private GameObject leafEffect;

	private GameObject xiBaoEffect;

	private GameObject lightEffect;

	private GameObject pkFire;

	private GameObject part4Light;

	private GameObject zhuaZi;

	private GameObject part4Smoke;

	public AudioClip bigThunderAudio;

	public AudioClip loongAudio;

	public AudioClip rainAudio;

	public AudioClip surfAudio;

	public AudioClip part2MusicAudio;

	public AudioClip xibaoBornLightAudio;

	public AudioClip xibaoUpAudio;

	public AudioClip part3Music;

	public AudioClip part4Music;

	public AudioClip pkBlomAudio;

	public AudioClip pkBlomAudio2;

	public AudioClip endHouAudio;

	public AudioClip xiBaoZhuanMonAudio;

	public AudioClip endZhuaAudio;

	public AudioClip showHandAudio;

	public AudioClip upProwerAudio;

	/// <summary>
	/// Text waiting for ShowNewTalk; written by ChangeTalk and read 0.5 s later.
	/// </summary>
	private string newTalks;

	private static Talk.mHandle tb;
}
