/*
 * Tests the action system built in code: sequence and parallel groups of tweens, looping counts
 * and failure, reuse of pooled roots, reversing a running tween, a ping-pong group flipped by
 * Direction, waits and a timed parallel group, and an ActionRoot set up through Host.SetField.
 * Each test loads a scene, builds actions under it, advances simulated time with Host.Run or
 * Host.Step at the Frame step, checks poses, counters and done flags, and ends by requiring that
 * Errors() is empty.
 */
using System.Collections.Generic;
using Shared;
using Shared.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ActionTests : SceneTest
	{
		[Fact]
		public void ActionTreeBuiltInCodeRunsItsSequenceAndParallelTweensToTheirEndsThenGoesToThePool()
		{
			Scene scene = LoadScene();
			GameObject target = new GameObject("Target");
			tk2dSprite sprite = target.AddComponent<tk2dSprite>();
			// Starting from white gives the colour tween a known start: red is already at 1, so
			// green must fall from 1 to 0 over the tween.
			sprite.color = Color.white;

			// Created with the defaults, as CreditsScreenUi, MainGameScene and the others create theirs.
			SequenceGroup sequence = ActionGroup.Create<SequenceGroup>(scene.gameObject);
			// The parallel group is the sequence's first step, and its five 0.5 s tweens on two
			// objects run together, so the step ends at about 0.5 s.
			ParallelGroup parallel = sequence.addAction<ParallelGroup>();
			MoveTo move = parallel.addAction<MoveTo>();
			move.Target = target;
			move.Position = new Vector3(3f, 0f, 0f);
			move.Duration = 0.5f;
			move.EaseType = EaseType.InOutSine;
			ScaleTo scale = parallel.addAction<ScaleTo>();
			scale.Target = target;
			scale.Scale = Vector3.one * 2f;
			scale.Duration = 0.5f;
			RotateToQuaternion rotate = parallel.addAction<RotateToQuaternion>();
			rotate.Target = target;
			rotate.Rotation = Quaternion.Euler(0f, 90f, 0f);
			rotate.Duration = 0.5f;
			GameObject other = new GameObject("Other");
			// MoveBy adds its offset to where Other already is, so (1,0,0) plus (0,2,0) should end
			// at (1,2,0).
			other.transform.position = new Vector3(1f, 0f, 0f);
			MoveBy by = parallel.addAction<MoveBy>();
			by.Target = other;
			by.Offset = new Vector3(0f, 2f, 0f);
			by.Duration = 0.5f;
			TweenTk2dSpriteColor colour = parallel.addAction<TweenTk2dSpriteColor>();
			colour.Target = sprite;
			colour.Color = Color.red;
			colour.Duration = 0.5f;
			// After the parallel step the sequence waits 0.3 s and then fires the trigger, so the
			// event is due at about 0.8 s.
			sequence.addAction<WaitForDuration>().Duration = 0.3f;
			int fired = 0;
			sequence.addAction<TriggerEvent>().Event += () => fired++;

			// At 0.3 s the 0.5 s colour tween is partway, so green lies strictly between its start
			// of 1 and its end of 0.
			Host.Run(0.3f, Frame);
			Assert.InRange(sprite.color.g, 0.1f, 0.9f);
			// By 0.7 s every tween has reached its end, yet the wait runs until about 0.8 s, so
			// the trigger count is still 0.
			Host.Run(0.4f, Frame);
			Assert.Equal(0, fired);
			Near(new Vector3(3f, 0f, 0f), target.transform.position);
			Near(Vector3.one * 2f, target.transform.localScale);
			Near(new Vector3(1f, 2f, 0f), other.transform.position);
			Near(new Vector3(0f, 90f, 0f), target.transform.rotation.eulerAngles);
			Assert.Equal(Color.red, sprite.color);
			// By 1.1 s the trigger has fired once, and the finished sequence is expected under the
			// ActionPool singleton and deactivated.
			Host.Run(0.4f, Frame);
			Assert.Equal(1, fired);
			Assert.True(sequence.IsDone && sequence.DidSucceed);
			Assert.Same(SingletonBehavior<ActionPool>.Instance.transform, sequence.transform.parent);
			Assert.False(sequence.gameObject.activeSelf);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ActionGroupsLoopTheirCountAFailureStopsASequenceAndAPooledRootRunsAgainWithoutOldHandlers()
		{
			Scene scene = LoadScene();
			// Created with true and a count of 3, this sequence is expected to run its one trigger
			// three times within the 0.2 s run below.
			SequenceGroup looped = ActionGroup.Create<SequenceGroup>(scene.gameObject, true, 3);
			int loops = 0;
			looped.addAction<TriggerEvent>().Event += () => loops++;
			SequenceGroup failing = ActionGroup.Create<SequenceGroup>(scene.gameObject);
			// StopSoundType is added with no setup and is expected to fail, which ends the
			// sequence before its trigger is reached.
			failing.addAction<StopSoundType>();
			int afterFailure = 0;
			failing.addAction<TriggerEvent>().Event += () => afterFailure++;
			ParallelGroup parallel = ActionGroup.Create<ParallelGroup>(scene.gameObject);
			// In a parallel group the same failing action does not stop its sibling: the trigger
			// still fires once, yet the group reports failure.
			parallel.addAction<StopSoundType>();
			int besideFailure = 0;
			parallel.addAction<TriggerEvent>().Event += () => besideFailure++;
			Host.Run(0.2f, Frame);
			Assert.Equal(3, loops);
			Assert.True(looped.IsDone && looped.DidSucceed);
			Assert.Equal(0, afterFailure);
			Assert.True(failing.IsDone && !failing.DidSucceed);
			Assert.Equal(1, besideFailure);
			Assert.True(parallel.IsDone && !parallel.DidSucceed);

			// Create is expected to hand back the first pooled root, the looped sequence, without
			// its old trigger handler, so loops stays 3 while the new handler counts once.
			SequenceGroup reused = ActionGroup.Create<SequenceGroup>(scene.gameObject);
			Assert.Same(looped, reused);
			int again = 0;
			reused.addAction<TriggerEvent>().Event += () => again++;
			Host.Run(0.2f, Frame);
			Assert.Equal(1, again);
			Assert.Equal(3, loops);
			Assert.True(reused.IsDone && reused.DidSucceed);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ReverseActionPlaysARunningTweenBackOverItsShareOfItsSetDurationEachTime()
		{
			LoadScene();
			GameObject target = new GameObject("Target");
			GameObject actions = new GameObject("Actions");
			MoveTo move = actions.AddComponent<MoveTo>();
			move.Target = target;
			move.Position = new Vector3(4f, 0f, 0f);
			// Linear over 4 s to x = 4 moves one unit a second, so after the 2 s run below the
			// target is halfway, at x = 2.
			move.Duration = 4f;
			move.EaseType = EaseType.Linear;
			ReverseTimedAction reverse = actions.AddComponent<ReverseTimedAction>();
			reverse.Action = move;
			reverse.Duration = 2f;
			for (int run = 0; run < 2; run++)
			{
				move.resetAction();
				move.beginAction();
				Host.Run(2f, Frame);
				reverse.resetAction();
				reverse.beginAction();
				// Half of the move was done, so the way back takes half of the 2 s.
				Host.Run(0.5f, Frame);
				// 0.5 s into the 1 s return from x = 2 with linear ease puts the target near x =
				// 1.
				Assert.InRange(target.transform.position.x, 0.5f, 1.5f);
				// 1.1 s in total passes the end of the 1 s return, so the target is back at the
				// origin and the reverse has succeeded.
				Host.Run(0.6f, Frame);
				Near(Vector3.zero, target.transform.position);
				Assert.True(reverse.IsDone && reverse.DidSucceed);
			}
			Assert.Empty(Errors());
		}

		[Fact]
		public void PingPongGroupPlaysForwardWaitsAndPlaysBackwardFromWhereAFlipCaughtIt()
		{
			Scene scene = LoadScene();
			GameObject target = new GameObject("Target");
			// Created with true and -1, the group is expected to keep going, waiting at each end
			// until Direction is set again.
			PingPongGroup pingPong = ActionGroup.Create<PingPongGroup>(scene.gameObject, true, -1);
			List<int> triggers = new List<int>();
			// The trigger logs Direction each time it runs, once per leg, so the list gives the
			// order of forward and backward plays.
			pingPong.addAction<TriggerEvent>().Event += () => triggers.Add(pingPong.Direction);
			MoveTo move = pingPong.addAction<MoveTo>();
			move.Target = target;
			move.Position = new Vector3(2f, 0f, 0f);
			move.Duration = 0.6f;

			// 1 s covers the 0.6 s move to x = 2, after which the group waits rather than turning
			// back by itself.
			Host.Run(1f, Frame);
			Near(new Vector3(2f, 0f, 0f), target.transform.position);
			Assert.True(pingPong.IsWaiting);
			pingPong.Direction = -1;
			Host.Run(0.3f, Frame);
			Assert.InRange(target.transform.position.x, 0.3f, 1.7f);
			Host.Run(0.5f, Frame);
			Near(Vector3.zero, target.transform.position);
			Assert.True(pingPong.IsWaiting);
			Assert.Equal(new List<int> { 1, -1 }, triggers);

			// Flipping mid-leg: 0.3 s forward from the origin leaves the target partway, and the
			// return must start from that caught point, so two frames later x is below it but not
			// yet near 0.
			pingPong.Direction = 1;
			Host.Run(0.3f, Frame);
			float caught = target.transform.position.x;
			Assert.InRange(caught, 0.3f, 1.7f);
			pingPong.Direction = -1;
			Host.Step(Frame);
			Host.Step(Frame);
			Assert.InRange(target.transform.position.x, 0.1f, caught);
			// The interrupted forward leg and its return each log once, giving four entries in
			// all.
			Host.Run(0.6f, Frame);
			Near(Vector3.zero, target.transform.position);
			Assert.Equal(new List<int> { 1, -1, 1, -1 }, triggers);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ActionWaitsHoldASequenceUntilSignalledAndATimedParallelGroupRunsItsChildrenOverItsDuration()
		{
			Scene scene = LoadScene();
			GameObject target = new GameObject("Target");
			bool ready = false;
			SequenceGroup sequence = ActionGroup.Create<SequenceGroup>(scene.gameObject);
			// The wait's OnUpdate handler returns ready, and the sequence is expected to stay on
			// the wait until that turns true.
			sequence.addAction<WaitForBoolean>().OnUpdate += () => ready;
			ToggleEvent toggle = sequence.addAction<ToggleEvent>();
			// The timed group only starts after toggle() releases the ToggleEvent, so no updates
			// are counted before then.
			TimedParallelGroup timed = sequence.addAction<TimedParallelGroup>();
			timed.Duration = 0.5f;
			// The move gets no Duration of its own; after the run its Duration reads 0.5, the
			// group's.
			MoveTo move = timed.addAction<MoveTo>();
			move.Target = target;
			move.Position = new Vector3(0f, 4f, 0f);
			int updates = 0;
			timed.addAction<UpdateEvent>().Event += () => updates++;

			Host.Run(0.3f, Frame);
			Assert.IsType<WaitForBoolean>(sequence.CurrentAction);
			ready = true;
			Host.Run(0.3f, Frame);
			Assert.Same(toggle, sequence.CurrentAction);
			Assert.Equal(0, updates);
			toggle.toggle();
			Host.Run(0.25f, Frame);
			Assert.InRange(target.transform.position.y, 0.5f, 3.5f);
			Host.Run(0.5f, Frame);
			Near(new Vector3(0f, 4f, 0f), target.transform.position);
			Assert.Equal(0.5f, move.Duration);
			Assert.InRange(updates, 15, 18);
			Assert.True(sequence.IsDone && sequence.DidSucceed);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ActionRootSkipsToANamedActionAndItsActionsFindObjectsByName()
		{
			ActionRoot root = null;
			GameObject door = null;
			// The setup callback fills the scene before it loads: a Door object, an Events
			// sequence root whose _objects list maps the name Door to it, and the actions Knock
			// and Open.
			Scene scene = LoadScene(parent => {
				door = Child(parent, "Door");
				SequenceGroup events = Root<SequenceGroup>(parent, "Events", false);
				root = events.GetComponent<ActionRoot>();
				Host.SetField(root, "_objects", new List<ActionObjectData> { Serialized(new ActionObjectData(), "_name", "Door", "_object", door) });
				Add<ToggleEvent>(events.gameObject, "Knock");
				MoveTo open = Add<MoveTo>(events.gameObject, "Open");
				// Open's target holds only the name Door, so it must find the object through the
				// root's _objects list to move it.
				Host.SetField(open, "_target", Serialized(ActionTarget.Create<GameObject>(), "_name", "Door"));
				Host.SetField(open, "_position", new Vector3(0f, 0f, 5f));
				Host.SetField(open, "_duration", 0.2f);
			});

			// After skipping to Open, getAction no longer returns Knock, so the ToggleEvent that
			// would hold the sequence, as in the test above, never runs.
			root.skipToAction(root.getAction<MoveTo>("Open"));
			Assert.Null(root.getAction<ToggleEvent>("Knock"));
			root.play();
			// 0.5 s covers Open's 0.2 s move, so the door ends at (0,0,5) and the root's behaviour
			// reports success.
			Host.Run(0.5f, Frame);
			Near(new Vector3(0f, 0f, 5f), door.transform.position);
			Assert.True(root.getBehavior().IsDone && root.getBehavior().DidSucceed);
			Assert.Empty(Errors());
		}
	}
}
