/*
 * Adds Animator helpers that give a single layer all the weight by name, and that watch
 * transitions on layer 0 through coroutines. SetActiveLayer zeroes every layer's weight, looks up
 * the named layer and gives it full weight. TriggerState and TransitionListener start a coroutine
 * on the passed MonoBehaviour. That coroutine polls the Animator once per frame, so it stops if
 * that behaviour's GameObject is deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shared.AnimatorExtensions
{
	public static class AnimatorExtensions
	{
		public static int GetLayerIndex(this Animator animator, string layerName)
		{
			// Returns the first layer whose name matches exactly; -1 means no layer has that name.
			int layerIndex = -1;
			
			for (int index = 0; index < animator.layerCount; ++index)
			{
				if (animator.GetLayerName(index) == layerName)
				{
					layerIndex = index;
					break;
				}
			}

			return layerIndex;
		}
		
		public static void ResetLayersWeight(this Animator animator)
		{
			for (int index = 0; index < animator.layerCount; ++index)
			{
				animator.SetLayerWeight(index, 0);
			}
		}
		
		public static void SetActiveLayer(this Animator animator, string layerName)
		{
			SetLayerWeightSolo(animator, layerName, 1);
		}
		
		static void SetLayerWeightSolo(this Animator animator, string layerName, float weight)
		{
			// Zeroing first leaves the named layer as the only weighted one: on a three-layer
			// animator where that name is index 1, the weights end up 0, 1, 0.
			animator.ResetLayersWeight();
			
			int layerIndex = animator.GetLayerIndex(layerName);
			
			Debug.Assert(layerIndex >= 0, "Invalid layer name: " + layerName);
			
			animator.SetLayerWeight(layerIndex, weight);
		}
		
		static IEnumerator TriggerState(Animator animator, string triggerName, string stateName)
		{
			// When the bool is already set the call does nothing, so repeated calls don't start
			// overlapping polls of the same parameter.
			if (!animator.GetBool(triggerName))
			{
				animator.SetBool(triggerName, true);

				bool didStartTransition = false;
				int layerIndex = 0;

				// Checks layer 0 once per frame; the bool stays set until a transition into
				// stateName is seen, then it is cleared so it acts like a one-shot trigger.
				while (!didStartTransition)
				{
					if (animator.IsInTransition(layerIndex))
					{
						if (animator.GetNextAnimatorStateInfo(layerIndex).IsName(stateName))
						{
							didStartTransition = true;
							continue;
						}
					}

					yield return null;
				}

				animator.SetBool(triggerName, false);
			}
		}
		
		public static void TriggerState(this Animator animator, MonoBehaviour behavior, string triggerName, string stateName)
		{
			behavior.StartCoroutine(TriggerState(animator, triggerName, stateName));
		}
		
		static IEnumerator Listener(Animator animator, string stateName, TransitionListenerDelegate delegateFunction)
		{
			int layerIndex = 0;
			bool didStartTransition = false;
			
			while (!didStartTransition)
			{
				if (animator.IsInTransition(layerIndex))
				{
					// Fires the delegate once, on the first frame that layer 0 is in a transition
					// whose destination is any state other than stateName, and then the coroutine
					// ends.
					if (!animator.GetNextAnimatorStateInfo(layerIndex).IsName(stateName))
					{
						delegateFunction();
						didStartTransition = true;
						continue;
					}
				}
				yield return null;
			}
		}
		
		public static void TransitionListener(this Animator animator, MonoBehaviour behavior, string stateName, TransitionListenerDelegate delegateFunction)
		{
			behavior.StartCoroutine(Listener(animator, stateName, delegateFunction));
		}
		
		public delegate void TransitionListenerDelegate();
	}
}
