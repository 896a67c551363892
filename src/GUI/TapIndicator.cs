/*
 * Shows hand and circle prompts on the left, right or both sides to teach the timing of tricks on
 * chosen campaign stages. While enabled it listens to trick state changes. For each bounce or
 * stall trick whose kind is listed for the current stage, it builds a DOTween sequence timed
 * against the trick's bounce or snap time, using TweenBounce or TweenStall for each side. A change
 * from stall to idle fades all four images out. The stage lists are read once in OnEnable, and the
 * object turns itself off once showUntilStage is completed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Zalvevex.GUI
{
		public class TapIndicator : MonoBehaviour
		{
				#region Inspector

				public Image leftTap;
				public Image rightTap;
				public Image leftCircle;
				public Image rightCircle;

				public Sprite handUp;
				public Sprite handDown;

				/// <summary>
				/// Once this stage is completed, OnEnable deactivates the indicator.
				/// </summary>
				public int showUntilStage;

				/// <summary>
				/// Stages that show side bounces; headStages covers centre bounces and stallStages
				/// covers stalls.
				/// </summary>
				public List<int> tapStages;
				public List<int> headStages;
				public List<int> stallStages;

				#endregion

				#region Unity

				private void Awake ()
				{
						_leftCircleTransform = leftCircle.transform;
						_rightCircleTransform = rightCircle.transform;
				}

				private void OnEnable ()
				{
						// Without a campaign there is no stage to check, so nothing subscribes and
						// the images keep their scene state.
						if (CampaignMode.Instance == null)
								return;

						TrickManager.StateChanged.Add (HandleTrickChanged);

						leftTap.color = rightTap.color = new Color (1, 1, 1, 0);
						rightTap.enabled = leftTap.enabled = false;
						rightCircle.enabled = leftCircle.enabled = false;

						if (CampaignMode.Stages.IsCompleted(showUntilStage))
						{
								gameObject.SetActive(false);
								return;
						}

						_hasTaps = tapStages.Contains(CampaignMode.CurrentStage);
						_hasHeads = headStages.Contains(CampaignMode.CurrentStage);
						_hasStalls = stallStages.Contains(CampaignMode.CurrentStage);
				}

				private void OnDisable ()
				{
						TrickManager.StateChanged.Remove (HandleTrickChanged);
				}

				#endregion

				#region Support functions
				private void HandleTrickChanged (TrickManager.StateChangeData data)
				{
						TrickState ns = data.next;
						TrickState ps = data.prev;

						// First trick bounce after prepare
						if (ns is IdleTrickState && ps is StallTrickState)
						{
								_sequence.Pause();

								// Replaces the sequence with a 0.1s fade of all four images; they
								// are disabled only once the fade completes.
								_sequence = DOTween.Sequence();

								_sequence.Insert(0 , leftTap.DOFade(0, 0.1f));
								_sequence.Insert(0, rightTap.DOFade(0, 0.1f));
								_sequence.Insert(0, leftCircle.DOFade(0, 0.1f));
								_sequence.Insert(0, rightCircle.DOFade(0, 0.1f));

								_sequence.OnComplete(() =>
								{
										rightCircle.enabled = leftCircle.enabled = false;
										rightTap.enabled = leftTap.enabled = false;
								});

								_sequence.Play();
						}

						// Idle gets no prompt; the fade-out above is its only effect.
						if (ns is IdleTrickState)
								return;

						var bs = ns as BounceTrickState;
						var ss = ns as StallTrickState;

						if (bs != null)
						{
								// A centre bounce shows both hands but needs headStages; a left or
								// right bounce needs tapStages.
								if (bs.Parameters.side == TrickSide.Center && !_hasHeads)
								{
										return;
								}

								if (bs.Parameters.side != TrickSide.Center && !_hasTaps)
								{
										return;
								}
						}

						if (ss != null && !_hasStalls)
						{
								return;
						}

						// Seconds from now until the trick's moment: the next bounce for a bounce
						// trick, the snap for a stall.
						var showTime = ns is BounceTrickState ?
										(ns as BounceTrickState).NextBounceTime - Time.time :
										(ns as StallTrickState).SnapTime - Time.time;

						// For a stall, the hold lasts StallDuration minus 0.1s, so 1.0s gives
						// 0.9s; TweenBounce does not read the bounce value.
						var endTime = ns is BounceTrickState ?
										0.1f :
										(ns as StallTrickState).StallDuration - 0.1f;
						
						_sequence = DOTween.Sequence();

						// Tap indicator
						if (ns is BounceTrickState)
						{
								// Centre tricks animate both sides.
								if (ns.Parameters.side == TrickSide.Center || ns.Parameters.side == TrickSide.Left)
								{
										TweenBounce(leftTap, leftCircle, _leftCircleTransform, showTime);
								}

								if (ns.Parameters.side == TrickSide.Center || ns.Parameters.side == TrickSide.Right)
								{
										TweenBounce(rightTap, rightCircle, _rightCircleTransform, showTime);
								}
						}
						else
						{
								if (ns.Parameters.side == TrickSide.Center || ns.Parameters.side == TrickSide.Left)
								{
										TweenStall(leftTap, leftCircle, _leftCircleTransform, showTime, endTime);
								}

								if (ns.Parameters.side == TrickSide.Center || ns.Parameters.side == TrickSide.Right)
								{
										TweenStall(rightTap, rightCircle, _rightCircleTransform, showTime, endTime);
								}
						}

						_sequence.Play();
				}

			

				/// <summary>
				/// Times are relative to the sequence start, and bounceTime is the moment to tap.
				/// Example with bounceTime 1.0: the pressed hand appears at 0.8 and fades in by
				/// 0.9. The circle resets at 0.89 and from 0.9 fades while growing to 2.5x until
				/// 1.1. The hand fades out from 1.0 to 1.15, and both images are disabled at 1.15.
				/// </summary>
				private void TweenBounce(Image img, Image circle, Transform circleTransform, float bounceTime)
				{
						_sequence.InsertCallback(bounceTime  - 0.2f, () => { 
														img.enabled = true; img.sprite = handDown;
											});
						_sequence.Insert(bounceTime - 0.2f, img.DOFade(1, 0.1f).SetEase(Ease.InCubic));
						_sequence.InsertCallback(bounceTime - 0.11f, () =>  { 
														img.sprite = handDown; 
														circle.enabled = true;
														circle.color = Color.white;
														circleTransform.localScale = Vector3.one; 
														});
						_sequence.Insert(bounceTime - 0.1f, circle.DOFade(0, 0.2f).SetEase(Ease.InCubic));
						_sequence.Insert(bounceTime - 0.1f, circleTransform.DOScale(2.5f, 0.2f).SetEase(Ease.OutQuad));
						_sequence.Insert(bounceTime, img.DOFade(0, 0.15f).SetEase(Ease.InCubic));

						_sequence.InsertCallback(bounceTime + 0.15f, () =>
						{
								img.enabled = false;
								circle.enabled = false;
						});					
				}
				
				/// <summary>
				/// Shows a press and hold. From startTime − 0.2 the raised hand fades in while the
				/// circle shrinks from 2.5x to 1x and fades in over 0.1s. The hand switches to
				/// pressed at startTime − 0.1. At startTime + duration the circle grows and fades
				/// while the hand fades out raised, and both are disabled 0.1s later. Example:
				/// startTime 0.5 and duration 0.9 release at 1.4 and hide at 1.5.
				/// </summary>
				private void TweenStall(Image img, Image circle, Transform circleTransform, float startTime, float duration)
				{
					_sequence.InsertCallback(startTime  - 0.2f, () => { 
														img.enabled = true; img.sprite = handUp;
											});
						_sequence.Insert(startTime - 0.2f, img.DOFade(1, 0.1f).SetEase(Ease.Linear));
						_sequence.InsertCallback(startTime - 0.2f, () =>  { 
														circle.color = new Color(1,1,1,0);
														circle.enabled = true;
														circleTransform.localScale = Vector3.one * 2.5f; 
														});
						_sequence.Insert(startTime - 0.2f,circle.DOFade(1, 0.1f).SetEase(Ease.Linear));
						_sequence.Insert(startTime - 0.2f, circleTransform.DOScale(1, 0.1f).SetEase(Ease.InQuad));

						_sequence.InsertCallback(startTime - 0.1f, () =>  { img.sprite = handDown; });

						_sequence.Insert(startTime + duration, circle.DOFade(0, 0.1f).SetEase(Ease.InCubic));
						_sequence.Insert(startTime + duration, circleTransform.DOScale(2.5f, 0.15f).SetEase(Ease.OutQuad));
						_sequence.Insert(startTime + duration, img.DOFade(0, 0.1f).SetEase(Ease.Linear));

						_sequence.InsertCallback(startTime + duration, 
										() => { 
											img.sprite = handUp;
							 
									});

						_sequence.InsertCallback(startTime + duration + 0.1f, () =>
						{
								img.enabled = false;
								circle.enabled = false;
						});

						_sequence.Play();
				}
				#endregion

				private Transform _leftCircleTransform;
				private Transform _rightCircleTransform;
				/// <summary>
				/// The current prompt sequence, replaced for each shown trick and for the
				/// stall-to-idle fade-out.
				/// </summary>
				private Sequence _sequence;
				/// <summary>
				/// Set for the current stage in OnEnable from tapStages, headStages and
				/// stallStages, and checked for each trick before any prompt is built.
				/// </summary>
				private bool _hasTaps;
				private bool _hasHeads;
				private bool _hasStalls;
		}
}
