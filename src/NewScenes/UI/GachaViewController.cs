/*
 * Lets the player spend coins to roll for a ball they have not collected yet, and stages the roll
 * with a Spine animation of the machine, a jitter of the machine transform, physics impulses on
 * the ball rigidbodies and particle bursts. A button click goes to onGetBall, which uses
 * _isGachaRollable to block repeat clicks and then opens a popup (all balls collected, or not
 * enough coins) or starts the gachaAnim coroutine. The coroutine picks a tier by weight and a ball
 * within that tier, plays the effects, then deducts the cost, records the ball and opens the
 * collect popup. The flag is set back to true only in a popup's OnHidden callback. OnCreateView
 * builds the rigidbody list, so it must run before any roll.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UI.Logic;
using UI.Presenters;
using Spine.Unity;
using Data.Collection;
using Battle.Statistics;
using Data;
using Data.Shop;
using Util;
using ALNOVIK;

namespace NewScenes.UI
{
    public class GachaViewController : MonoBehaviour, ITabView
    {
        /// <summary>
        /// Tier tints used by showBallCollected for the collect popup. COMMON and any unlisted type
        /// get NormalColor.
        /// </summary>
        public Color NormalColor = new Color(0.8f, 0.8f, 0.8f, 1f);
        public Color RareColor = new Color(0.8745098f, 0.7490196f, 0.36862746f, 1f);
        public Color EpicColor = new Color(0.6627451f, 0.27058825f, 0.92941177f, 1f);
        public Color LegendColor = new Color(0.7764706f, 0.25490198f, 0.25490198f, 1f);

        public Text Token;
        public global::UI.Presenters.XButton GetBallBtn;
        public SkeletonGraphic SkeletonGacha;
		public ParticleSystem EnergyParticleSystem;
		public ParticleSystem ExplosionParticleSystem;

		/// <summary>
		/// GachaAnimDuration is the target length, in seconds, of one roll. The Spine clip's
		/// timeScale is set so that the clip fills this time, and most waits in gachaAnim are
		/// fractions of it.
		/// </summary>
		[Header("Gacha Animation")]
		[Range(1, 10)]
		public float GachaAnimDuration;

		public Transform Background;
		public Transform GachaRoot;
		public Transform BallRoot;

		/// <summary>
		/// gachaAnim goes through these entries in order and loops back to the start. An entry is
		/// skipped when it is null or has no Position.
		/// </summary>
		public GachaForce[] Forces;
		/// <summary>
		/// The machine jitter starts at ShakeIntensity and loses ShakeDecay every second. For
		/// example, 10 at a decay of 3 lasts about 3.3 seconds.
		/// </summary>
		public float ShakeIntensity = 10f;
		public float ShakeDecay = 3f;
		public float ShakePositionMultiplier = 10f;
		public float ShakeRotationXMmultiplier = 1f;
		public float ShakeRotationYMultiplier = 1f;
		public float ShakeRotationZMultiplier = 1f;
		/// <summary>
		/// After each full pass through Forces, the impulse strength is multiplied by
		/// ForceMultiplierBetweenLoop, so the third pass (loop 2) runs at 0.928² ≈ 0.861.
		/// </summary>
		public float DelayTimeBetweenForces = 0.02f;
		public float ForceMultiplierBetweenLoop = 0.928f;

		/// <summary>
		/// Goes false when a roll is accepted and comes back only when a popup is hidden, so clicks
		/// made during the animation are ignored.
		/// </summary>
		private bool _isGachaRollable = true;
		private List<Rigidbody> _ballRigibodies;
		private readonly global::UI.Logic.XButton _logicGetBall = new global::UI.Logic.XButton();
		private Vector3 _gachaOriginPosition;
		private Quaternion _gachaOriginRotation;

		private float _current_shake_intensity;
		/// <summary>
		/// SHAKE_FACTOR turns intensity into small position and quaternion offsets.
		/// SHAKE_FORCE_UNIT scales each Force and also serves as the explosion radius.
		/// </summary>
		private const float SHAKE_FACTOR = 0.001f;
		private const float SHAKE_FORCE_UNIT = 100f;
		public delegate void UpdateCoinEvent();
		public delegate void ViewAdsEvent();
		public delegate void StartGachaEvent();
		public delegate void EndGachaEvent();
		public delegate void CompleteTutorial();
		public event ViewAdsEvent OnViewAds;
		public event StartGachaEvent OnStartGacha;
		public event EndGachaEvent OnEndGacha;
		public event UpdateCoinEvent OnUpdateCoin;
		public event CompleteTutorial OnCompleteTutorial;

		/// <summary>
		/// Effects are switched on after the tab has been focused for one second. The coin label is
		/// polled only while _isNeedUpdateToken is set.
		/// </summary>
		private bool _needUpdateEffects;
		private float _focusedTime;
		private float _focusStartTime;
		private bool _isNeedUpdateToken;

		[Header("Tutorial")] [SerializeField] 
		private RectTransform _tutorialArrow;
		
		public void OnCreateView()
        {
			// Subscribes here and unsubscribes in OnDestroy, so the handler does not outlive this
			// object.
			_logicGetBall.OnClick += onGetBall;
			GetBallBtn.AcceptLogic(_logicGetBall);

			// Reads the ball children of BallRoot once and freezes them until a roll starts.
			updateBallList();
		}

		public void OnFocus()
		{
			gameObject.SetActive(true);
			_focusedTime = 0;
			_needUpdateEffects = true;
			TrackingManager.TrackEvent(TrackingManager.EventType.screen_gacha);
			_focusStartTime = Time.time;

			// Tutorial step 3 is the gacha step. The arrow is shown, and step 3 is reported as
			// completed each time the tab is focused while at that step.
			if (G.ProfileService.TutorialCurrentStep() == 3)
			{
				setTargetPlayGacha(true);
				TrackingManager.TrackEvent(TrackingManager.EventType.completed_tutorial, new Dictionary<string, object>
					{{TrackingManager.ParameterName.SUCCESS, "true"}, {TrackingManager.ParameterName.CONTENT_TYPE, "Step 3"}});
			}
			else
			{
				setTargetPlayGacha(false);
			}
			
			_isNeedUpdateToken = true;
		}

		private void setTargetPlayGacha(bool isTarget)
		{
			// Kills both the endless pulse and any pending hide tween, so that an earlier hide's
			// OnComplete cannot deactivate an arrow that has just been shown again.
			_tutorialArrow.DOKill();
			if (isTarget)
			{
				_tutorialArrow.gameObject.SetActive(true);
				// SetLoops(-1, Yoyo) pulses the arrow back and forth forever, until the next
				// DOKill.
				_tutorialArrow.DOScale(new Vector3(0.8f, 0.9f, 1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
			}
			else
			{
				// Only plays the shrink when the arrow is visible. The object is deactivated once
				// the scale reaches zero.
				if (_tutorialArrow.gameObject.activeSelf)
				{
					_tutorialArrow.DOScale(new Vector3(0, 0, 1f), 0.5f).SetEase(Ease.InBack).OnComplete(() =>
					{
						_tutorialArrow.gameObject.SetActive(false);
					});
				}	
			}
			
		}

		public void OnLoseFocus()
		{
			_needUpdateEffects = false;
			_isNeedUpdateToken = false;
			// Time on screen is truncated to whole seconds, so a visit shorter than one second is
			// not reported. Zeroing _focusStartTime stops a second report before the next OnFocus.
			// For example, 90 s is sent as 1.5 minutes.
			var time = (int)(Time.time - _focusStartTime);
			if (time > 0 && _focusStartTime > 0)
			{
				var para = new Dictionary<string, object>();
				var totalMin = (float)time / 60;
				para[TrackingManager.ParameterName.VALUE_TO_SUM] = totalMin;
				para[TrackingManager.ParameterName.CONTENT_ID] = totalMin;
				para[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(totalMin);
				TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_gacha, para);
				_focusStartTime = 0;
			}
		}

		private void OnDestroy()
		{
			_logicGetBall.OnClick -= onGetBall;
		}

		private void Update()
		{
			if (_needUpdateEffects)
			{
				_focusedTime += Time.deltaTime;
				// The activeSelf check keeps this from re-enabling effects that a roll has already
				// turned on.
				if (_focusedTime >= 1f && !EnergyParticleSystem.gameObject.activeSelf)
				{
					enableEffects();
					_needUpdateEffects = false;
				}
			}

			// Every frame the machine is offset from its captured pose. The position moves within
			// a sphere of radius intensity × 0.001 × ShakePositionMultiplier (intensity 10 with a
			// multiplier of 10 gives 0.1 units), and random offsets are added to the quaternion's
			// x, y and z.
			if (_current_shake_intensity > 0)
			{
				GachaRoot.position = _gachaOriginPosition +
				                            Random.insideUnitSphere * _current_shake_intensity * SHAKE_FACTOR *
				                            ShakePositionMultiplier;
				GachaRoot.rotation = new Quaternion(
					_gachaOriginRotation.x + Random.Range(-_current_shake_intensity, _current_shake_intensity) *
					SHAKE_FACTOR * ShakeRotationXMmultiplier,
					_gachaOriginRotation.y + Random.Range(-_current_shake_intensity, _current_shake_intensity) *
					SHAKE_FACTOR * ShakeRotationYMultiplier,
					_gachaOriginRotation.z + Random.Range(-_current_shake_intensity, _current_shake_intensity) *
					SHAKE_FACTOR * ShakeRotationZMultiplier,
					_gachaOriginRotation.w);
				_current_shake_intensity -= ShakeDecay * Time.deltaTime;
			}

			if (_isNeedUpdateToken)
			{
				// _currentToken starts at -1, so the first focused frame always writes the label.
				// "N0" adds group separators and drops decimals, for example 12,345.
				if (_currentToken != G.ProfileService.Coin)
				{
					_currentToken = G.ProfileService.Coin;
					Token.text = _currentToken.ToString("N0");
				}
			}
		}

		private void enableEffects()
		{
			EnergyParticleSystem.gameObject.SetActive(true);
			ExplosionParticleSystem.gameObject.SetActive(true);
		}

		private void shakeGacha()
		{
			// Captures the rest pose that Update jitters around. This has the same name as the
			// impulse overload below.
			_gachaOriginPosition = GachaRoot.position;
			_gachaOriginRotation = GachaRoot.rotation;
			_current_shake_intensity = ShakeIntensity;
		}

		public void ResetGacha()
		{
			// Clears track 0 so the machine leaves the tier clip; called when the collect popup is
			// hidden.
			SkeletonGacha.AnimationState.SetEmptyAnimations(0);
		}

		private int _currentToken = -1;
        private void onGetBall(global::UI.Logic.XButton target)
        {
	        if (!_isGachaRollable)
	        {
		        return;
	        }
	        // Set before any branch, so every outcome blocks further rolls until a popup's
	        // OnHidden restores it.
	        _isGachaRollable = false;
	        if(G.ProfileService.IsCollectAllBalls())
	        {
		        showCollectedAllBalls();
	        }
	        else
	        {
		        // The roll price, also subtracted in gachaAnim and reported to statistics.
		        if (C.GachaTryCost > G.ProfileService.Coin)
		        {
			        showOutOfCoin();
		        }
		        else
		        {
			        if (OnStartGacha != null)
			        {
				        OnStartGacha();
			        }
			        SoundManager.Instance.PlayOneShot(AudioTag.PLAY_GASHAPON);
			        StartCoroutine(gachaAnim());
		        }
	        }

			// Sent for each click that passes the rollable check, whatever the outcome.
			TrackingManager.TrackEvent(TrackingManager.EventType.button_get_ball);
        }

        private void showCollectedAllBalls()
        {
	        SceneManager.View("CollectedAllBalls", false, true, new ALNOVIK.Data {OnHidden = (controller) => {
		        _isGachaRollable = true;
	        }});
        }
		
        private void updateBallList()
        {
	        // Every child gets the ball sorting layer, but only children that have a Rigidbody
	        // take part in physics.
	        var countBalls = BallRoot.childCount;
			_ballRigibodies = new List<Rigidbody>();
	        for (int i = 0; i < countBalls; i++)
	        {
				var ball = BallRoot.GetChild(i);
				var rig = ball.GetComponent<Rigidbody>();
				if (rig != null)
				{
					_ballRigibodies.Add(rig);
				}
				var rend = ball.GetComponent<MeshRenderer>();
				rend.sortingLayerName = "Canvas3DBall";
	        }

	        // Balls start kinematic so they stay still until a roll frees them.
	        updatePhysicOfBalls(false);
        }

		private void updatePhysicOfBalls(bool enable)
		{
			if (_ballRigibodies == null)
			{
				return;
			}
			for (int i = 0; i < _ballRigibodies.Count; i++)
			{
				// Velocity is zeroed both when freezing and when freeing, so no earlier motion
				// carries over.
				_ballRigibodies[i].velocity = Vector3.zero;
				_ballRigibodies[i].isKinematic = !enable;
			}
		}
        private void shakeGacha(float force, Vector3 forcePos)
        {
	        // Applies the same explosion to every ball, with a radius of SHAKE_FORCE_UNIT.
	        for (int i = 0; i < _ballRigibodies.Count; i++)
	        {
		        _ballRigibodies[i].AddExplosionForce(force, forcePos, SHAKE_FORCE_UNIT);
	        }
        }
        
		private IEnumerator gachaAnim()
		{
			setTargetPlayGacha(false);
			// Zooms in over 0.5 s, then the one-second wait lets the zoom finish before the pick.
			GachaRoot.DOScale(Vector3.one * 1.2f, 0.5f);
			Background.DOScale(Vector3.one * 1.35f, 0.5f);

			yield return new WaitForSeconds(1);
			
			// The weights add up to 1.0. The index returned by WeightedChoice is cast straight to
			// BallType, so the array is in the order COMMON, RARE, EPIC, LEGEND.
			var ballTypeWeights = new float[] {
				getWeightByType(BallType.COMMON),
				getWeightByType(BallType.RARE),
				getWeightByType(BallType.EPIC),
				getWeightByType(BallType.LEGEND)
			};
			var listBallCommmon = getListBallAvailable(BallType.COMMON);
			var listBallRare = getListBallAvailable(BallType.RARE);
			var listBallEpic = getListBallAvailable(BallType.EPIC);
			var listBallLegend = getListBallAvailable(BallType.LEGEND);
            List<BallData> balls = new List<BallData>();
			// Stops the roll when nothing is left to collect.
			if (listBallCommmon.Count + listBallRare.Count + listBallEpic.Count + listBallLegend.Count == 0)
			{
				yield break;
			}
			var isSuccess = false;
			// Rerolls the tier until it lands on one that still has uncollected balls. Every
			// weight is positive, so any tier that is not empty is eventually chosen. With only
			// LEGEND balls left, this takes about 50 tries on average, all within a single frame.
			while (!isSuccess)
			{
				var type = (BallType) RandomHelper.WeightedChoice(ballTypeWeights);
				List<BallData> tierBalls = null;
				switch (type)
				{
					case BallType.COMMON:
						tierBalls = listBallCommmon;
						break;
					case BallType.RARE:
						tierBalls = listBallRare;
						break;
					case BallType.EPIC:
						tierBalls = listBallEpic;
						break;
					case BallType.LEGEND:
						tierBalls = listBallLegend;
						break;
				}

				if (tierBalls == null || tierBalls.Count == 0)
				{
					isSuccess = false;
				}
				else
				{
					balls = tierBalls;
					isSuccess = true;
				}
			}

			BallData ball;
			// At tutorial step 3 the rolled tier is ignored and one fixed ball is always given.
			if (G.ProfileService.TutorialCurrentStep() == 3)
			{
				ball = G.DataService.FindBallDataById("ball_legend_cluster_arrow");
			}
			else
			{
				if (balls.Count <= 0)
				{
					yield break;
				}
				ball = balls.Choice();
			}
			// The clip is named after the chosen ball's tier, not the rolled tier. In the tutorial
			// these can differ.
			var animationName = "Common";
			switch (ball.Type)
			{
				case BallType.COMMON:
					animationName = "Common";
					break;
				case BallType.RARE:
					animationName = "Rare";
					break;
				case BallType.EPIC:
					animationName = "Epic";
					break;
				case BallType.LEGEND:
					animationName = "Legend";
					break;
			}
			var spineAnimation = SkeletonGacha.AnimationState.Data.SkeletonData.FindAnimation(animationName);
			// Waits frame by frame until the skeleton data contains the clip.
			while (spineAnimation == null)
			{
				yield return new WaitForEndOfFrame();
				spineAnimation = SkeletonGacha.AnimationState.Data.SkeletonData.FindAnimation(animationName);
			}
			// Speeds up or slows down the clip so it lasts GachaAnimDuration. For example, a 10 s
			// clip with a duration of 5 gets a timeScale of 2.
			SkeletonGacha.timeScale = spineAnimation.Duration / GachaAnimDuration;

			
			if (G.ProfileService.TutorialCurrentStep() == 3)
			{
				TrackingManager.TrackEvent(TrackingManager.EventType.completed_tutorial, new Dictionary<string, object>
					{{TrackingManager.ParameterName.SUCCESS, "true"}, {TrackingManager.ParameterName.CONTENT_TYPE, "Step 4"}});
			}
			
			SkeletonGacha.AnimationState.SetAnimation(0, spineAnimation, false);
			// Prevents a division by zero below. The replacement value is kept on the component.
			if (DelayTimeBetweenForces <= 0)
			{
				DelayTimeBetweenForces = 0.01f;
			}

			// Impulses fill a quarter of the duration. For example, 5 s with a 0.02 s delay gives
			// (int)62.5 = 62 impulses.
			int shakeCount = (int) (0.25f * GachaAnimDuration / DelayTimeBetweenForces);
			
			updatePhysicOfBalls(true);
			shakeGacha();
			enableEffects();

			for (int i = 0; i < shakeCount; i++)
			{
				// With 4 forces, i = 9 gives index 1 and loop 2, so the multiplier is 0.928².
				var index = i % Forces.Length;
				var loop = i / Forces.Length;
				var multiplier = Mathf.Pow(ForceMultiplierBetweenLoop, loop);
				if (Forces[index] != null && Forces[index].Position != null)
				{
					shakeGacha(Forces[index].Force * SHAKE_FORCE_UNIT * multiplier, Forces[index].Position.position);
				}
				
				yield return new WaitForSeconds(DelayTimeBetweenForces);
			}

			yield return new WaitForSeconds(0.5f * GachaAnimDuration);
			// After half the duration, waits until track 0 has reached 7.8 s of clip time before
			// the payoff.
			while (SkeletonGacha.AnimationState.GetCurrent(0).TrackTime < 7.8f)
			{
				yield return new WaitForEndOfFrame();
			}
			
			EnergyParticleSystem.Stop();
			EnergyParticleSystem.Play(true);
			SoundManager.Instance.PlayOneShot(AudioTag.GASHAPON_COLLECT_ENERGY);
			// Sets the global time scale to zero for a freeze-frame. WaitForSecondsRealtime is
			// needed because scaled waits would never finish while timeScale is 0.
			Time.timeScale = 0;
			yield return new WaitForSecondsRealtime(0.2f * GachaAnimDuration);
			Time.timeScale = 1;
			yield return new WaitForSeconds(0.08f * GachaAnimDuration);
			EnergyParticleSystem.Stop();
			ExplosionParticleSystem.Stop();
			ExplosionParticleSystem.Play(true);
			SoundManager.Instance.PlayOneShot(AudioTag.GASHAPON_GET_BALL);
			yield return new WaitForSeconds(0.07f * GachaAnimDuration);

			// Play success.
			G.ProfileService.SubCoin(C.GachaTryCost);
			// Coins are deducted only at this point, after the whole animation, right before the
			// ball is granted.
			rollGachaMachine(ball);
			if (OnUpdateCoin != null)
			{
				OnUpdateCoin();
			}

			// Writes the label directly, without waiting for Update to poll.
			Token.text = G.ProfileService.CoinText();
			
			// Records the roll with its ball and cost in the statistics and session services.
			GachaSession gachaSession = G.StatisticsCenter.NewGacha(ball.Id, C.GachaTryCost);
			G.GachaSessionService.AddNewSession(gachaSession);
			var parameters = new Dictionary<string, object>();
			parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "GACHA";
			parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = C.GachaTryCost;
			TrackingManager.TrackEvent(TrackingManager.EventType.spent_credits, parameters);
			yield return new WaitForSeconds(0.5f);
			// Returns the zoom to scale 1 after the popup has opened.
			GachaRoot.DOScale(Vector3.one, 0.5f);
			Background.DOScale(Vector3.one, 0.5f);
		}
		
		private float getWeightByType(BallType type)
		{
			switch (type)
			{
				case BallType.COMMON:
					return 0.52f;
				case BallType.RARE:
					return 0.305f;
				case BallType.EPIC:
					return 0.155f;
				case BallType.LEGEND:
					return 0.02f;
			}

			// Any type not listed has weight 0.
			return 0;
		}

		/// <summary>
		/// Builds a new list on each call of the balls of this tier that the profile has not
		/// collected.
		/// </summary>
		private List<BallData> getListBallAvailable(BallType type)
		{
			var tempBalls = new List<BallData>();
			for (int i = 0, cnt = G.DataCenter.Balls.Count; i < cnt; i++)
			{
				var ball = G.DataCenter.Balls[i];
				if (ball.Type == type && !G.ProfileService.IsBallCollected(ball.Id))
				{
					tempBalls.Add(ball);
				}
			}

			return tempBalls;
		}

		private void rollGachaMachine(BallData ball)
		{
			// The new-ball notice is added only on first collection. A normal roll always picks an
			// uncollected ball, but the fixed tutorial ball may already be owned.
			if (!G.ProfileService.IsBallCollected(ball.Id))
			{
				G.CollectionNotif.AddNewBall(ball.Id);
			}

			G.ProfileService.CollectBall(ball.Id);
			// Moving to step 4 and saving means the tutorial path, and its forced ball, runs only
			// once.
			if (G.ProfileService.TutorialCurrentStep() == 3)
			{
				G.ProfileService.SaveTutorialCurrentStep(4);
				G.ProfileService.Save();
				if (OnCompleteTutorial != null)
				{
					OnCompleteTutorial();
				}
				TrackingManager.TrackEvent(TrackingManager.EventType.completed_tutorial, new Dictionary<string, object>
					{{TrackingManager.ParameterName.SUCCESS, "true"}, {TrackingManager.ParameterName.CONTENT_TYPE, "Step 5"}});
			}
			showBallCollected(ball);
			var parameters = new Dictionary<string, object>();
			parameters[TrackingManager.ParameterName.CONTENT_ID] = ball.Id;
			parameters[TrackingManager.ParameterName.CONTENT_TYPE] = ball.Type;
			TrackingManager.TrackEvent(TrackingManager.EventType.gacha_get_ball, parameters);
			// Freezes the balls again for the next roll.
			updatePhysicOfBalls(false);
		}
		
		private void showOutOfCoin()
		{
			// When the popup closes, coin listeners are notified because the balance may have
			// changed there, and rolling is unlocked.
			SceneManager.View("OutOfCoin", false, true, new ALNOVIK.Data
			{ 
          		OnShown = controller => {
          		},
				OnHidden = (controller) => {
					if (OnUpdateCoin != null)
					{
						OnUpdateCoin();
					}
					_isGachaRollable = true;
				}
			});
		}

		private void showBallCollected(BallData ball)
		{
			// Loads the sprite from the ball's asset path for the popup.
			var ballSprite = AssetPath.Load<Sprite>(ball.BallSprite);
			var color = NormalColor;
			switch (ball.Type)
			{
				case BallType.EPIC:
					color = EpicColor;
					break;
				case BallType.RARE:
					color = RareColor;
					break;
				case BallType.LEGEND:
					color = LegendColor;
					break;
				default:
					color = NormalColor;
					break;
			}

			var data = new CollectBallController.CollectBallData
			{
				BallSprite = ballSprite,
				BallName = ball.Name,
				BallType = ball.Type.ToString(),
				BallColor = color,
				OnShown = controller => {
					SoundManager.Instance.PlayOneShot(AudioTag.EARN_BALL_GASHAPON);
					if (OnEndGacha != null)
                    {
                        OnEndGacha();
                    }
				},
				OnHidden = (controller) => {
					// Closing the popup resets the machine animation and unlocks rolling.
					ResetGacha();
					_isGachaRollable = true;
				}
			};
			SceneManager.View("CollectBall", false, true, data);
		}
		
		private void viewAds()
		{
			// Only raises OnViewAds; showing the ad is left to the subscribers.
			if (OnViewAds != null)
            {
                OnViewAds();
            }
		}

		private void buyCoin()
		{
			// Buys the IAP item at index 1 of ListIAPItem.
			string bundleId = IAPManager.Instance.ListIAPItem[1].BundleId;
			IAPManager.Instance.BuyProductID(bundleId);
		}
	}
}
