/*
 * Renders a room through an effect camera with noise, VCR and glitch filters, and decides how that
 * static clears from the monitor type and data passed to init. Image monitors show an item sprite
 * and, when collectable, clear on tap and award the item. Barcode monitors open a barcode mini
 * game and clear only when it is completed. Hack monitors clear on tap, and intro monitors clear
 * when a named cutscene event fires. Collectable monitors add one to a shared collection counter,
 * which is taken back when a barcode game is left unfinished or one second after a hack tap.
 * Clearing turns off the filters and fades the noise intensity to zero through reflection over one
 * second.
 */
using UnityEngine;
using Shared;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using System.Reflection;
using Action = Shared.Action;

namespace Monitor
{
    public class MonitorRoom : Room
    {
        [SerializeField]
        GameObject _cameraPrefab;

        [SerializeField]
        MonitorType _monitorType;

        /// <summary>
        /// Passed to startAnimation for a non-collectable monitor; true makes the static end by
        /// itself after one second.
        /// </summary>
        [SerializeField]
        bool _autoAnimateOut = true;

        [SerializeField]
        bool _shouldAnimate;

        /// <summary>
        /// Raw data from init; images expect a slash-separated string with the item key second,
        /// barcodes an integer, intros a cutscene event name.
        /// </summary>
        string _monitorData;

        ImageEffectCamera _effectCamera;

        public override void Awake()
        {
            if (Application.isPlaying)
            {
                // The camera prefab is parented to the room and set to render this room's object.
                GameObject cameraObject = UnityEngine.Object.Instantiate(_cameraPrefab) as GameObject;
                cameraObject.transform.parent = transform;
                _effectCamera = cameraObject.GetComponent<ImageEffectCamera>();
                _effectCamera.RenderObject = gameObject;

                // In the editor, when the loaded level's name is "Monitor" before its first
                // underscore, the effect component is removed and the camera draws straight to the
                // screen.
                if (Application.isEditor && Application.loadedLevelName.Split('_')[0] == "Monitor")
                {
                    _effectCamera.RenderObject = null;

                    UnityEngine.Object.DestroyImmediate(_effectCamera);

                    cameraObject.GetComponent<Camera>().enabled = true;
                    cameraObject.GetComponent<Camera>().targetTexture = null;
                }
            }
            else
            {
                // Outside play mode the scene's tk2dCamera is switched on and straight off again,
                // leaving it disabled.
                tk2dCamera camera = UnityEngine.Object.FindObjectOfType<tk2dCamera>();
                camera.enabled = true;
                camera.enabled = false;
            }

            base.Awake();
        }

        public void init(string monitorData, bool isCollectable)
        {
            _monitorData = monitorData;

            if (_monitorType == MonitorType.Image)
            {
                tk2dSprite sprite = gameObject.GetComponentInChildren<tk2dSprite>();
                // Example: data "Props/Lamp" gives item key "Lamp", used as the sprite name and in
                // the Items/Lamp/Title text key; the data needs at least one slash.
                string[] monitorSpriteData = _monitorData.Split('/');
                string itemKey = monitorSpriteData[1];
                sprite.SetSprite(itemKey);

                TMPro.TextMeshPro label = gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                string labelText = Singleton<TextManager>.Instance.getText("Items/" + itemKey + "/Title");
                label.text = labelText == null ? string.Empty : labelText;

                // With no title text the label is blank and the sliced sprite child, if present,
                // is hidden.
                if (labelText == null)
                {
                    tk2dSlicedSprite slicedSprite = gameObject.GetComponentInChildren<tk2dSlicedSprite>();
                    if (slicedSprite != null)
                    {
                        slicedSprite.gameObject.SetActive(false);
                    }
                }
            }
            else if (_monitorType == MonitorType.Intro)
            {
                // Intro monitors keep their static until the cutscene event named by the data
                // fires.
                SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

                Action.WaitForCutsceneEvent waitForCutsceneEvent = sequenceGroup.addAction<Action.WaitForCutsceneEvent>();
                waitForCutsceneEvent.EventName = _monitorData;

                Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
                triggerEvent.Event += endAnimation;
            }

            // Collectable monitors wait for a tap; otherwise static starts only when
            // _shouldAnimate is set.
            if (isCollectable)
            {
                handleCollectable();
            }
            else if (_shouldAnimate)
            {
                startAnimation(_autoAnimateOut);
            }

            // Every path reaches this, so the child camera is turned on one frame later in all
            // cases.
            enableCamera();
        }

        void enableCamera()
        {
            SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

            sequenceGroup.addAction<Action.WaitForNextFrame>();

            Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
            triggerEvent.Event += delegate ()
            {
                GetComponentInChildren<tk2dCamera>().enabled = true;
            };
        }

        void handleCollectable()
        {
            // Shared static counter; the failed barcode path subtracts one before calling here
            // again, so a retry leaves the count unchanged.
            MainGame.Action.WaitForCollection.CollectableCount++;

            //	Create the trigger
            GameObject monitorTriggerPrefab = Scene.Current().getScenePrefab("MonitorTrigger");
            // A new tap trigger is made on every call, including each retry after a failed barcode
            // game, and is placed at the effect texture's local origin.
            GameObject instance = UnityEngine.Object.Instantiate(monitorTriggerPrefab) as GameObject;
            instance.transform.parent = _effectCamera.EffectTexture.transform;
            instance.transform.ResetLocalTransform();

            Action.TriggerEvent triggerEvent = instance.FindComponentWithType<Action.TriggerEvent>("OnTapTrigger");
            
            // Static starts without an automatic end and stays until the tap handler clears it;
            // other monitor types get the trigger but no handler.
            if (_monitorType == MonitorType.Image)
            {
                triggerEvent.Event += onTriggerImage;
                startAnimation(false);
            }
            else if (_monitorType == MonitorType.Barcode)
            {
                triggerEvent.Event += onTriggerBarcode;
                startAnimation(false);
            }
            else if (_monitorType == MonitorType.Hack)
            {
                triggerEvent.Event += onTriggerHackMonitor;
                startAnimation(false);
            }
        }

        /// <summary>
        /// Turns on the noise effect and both camera filters; with isAutomatic, endAnimation clears
        /// them after one second.
        /// </summary>
        void startAnimation(bool isAutomatic)
        {
            getNoiseAndGrainEffect().enabled = true;

            setCameraFilterEnabled(true);

            if (isAutomatic)
            {
                SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

                Action.WaitForDuration waitForDuration = sequenceGroup.addAction<Action.WaitForDuration>();
                waitForDuration.Duration = 1.0f;

                Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
                triggerEvent.Event += endAnimation;
            }
        }

        void onTriggerBarcode()
        {
            // Loads the barcode game's "Ui" room and continues in onBarcodeRoomLoaded.
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_BarcodeGame, "Ui", onBarcodeRoomLoaded));
        }

        void onBarcodeRoomLoaded(Room room)
        {
            MiniGame.BarcodeGame.BarcodeGameUi barcodeUi = room.GetComponent<MiniGame.BarcodeGame.BarcodeGameUi>();

            // For barcode monitors the data must parse as an integer.
            barcodeUi.initBarcode(int.Parse(_monitorData));
            // Leaving the barcode screen clears the static on success; otherwise the count is
            // taken back and handleCollectable adds it again with a fresh trigger, so the player
            // can retry.
            barcodeUi.OnExit += delegate (UiObject uiObject)
            {
                if (barcodeUi.DidComplete)
                {
                    endAnimation();
                }
                else
                {
                    MainGame.Action.WaitForCollection.CollectableCount--;
                    handleCollectable();
                }
            };

            SingletonBehavior<UiManager>.Instance.pushObject(barcodeUi, new UiHideTransition());
        }

        string getItemKey()
        {
            return _monitorData.Split('/')[1];
        }

        void onTriggerImage()
        {
            endAnimation();

            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_Monitor_StaticToClear);

            // The item is awarded 1.75 seconds later, after the one-second static fade has
            // finished.
            giveItem(getItemKey());
        }

        void giveItem(string itemKey)
        {
            SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

            Action.WaitForDuration waitForDuration = sequenceGroup.addAction<Action.WaitForDuration>();
            waitForDuration.Duration = 1.75f;

            Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
            triggerEvent.Event += delegate ()
            {
                // The item name is stored before the main game's ItemCollected room is loaded.
                MainGame.ItemCollectedUi.SetCollectedItemName(itemKey);

                SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_MainGame, "ItemCollected", DefaultUiScene.OnUiRoomLoaded));
            };
        }

        void onTriggerHackMonitor()
        {
            endAnimation();

            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_Monitor_StaticToClear);

            SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

            Action.WaitForDuration waitForDuration = sequenceGroup.addAction<Action.WaitForDuration>();
            waitForDuration.Duration = 1.0f;

            Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
            triggerEvent.Event += delegate ()
            {
                // A hack monitor counts as collected one second after the tap by lowering the
                // shared counter.
                MainGame.Action.WaitForCollection.CollectableCount--;
            };
        }

        /// <summary>
        /// Looked up by type name, so the component is reached only as a plain MonoBehaviour and
        /// its fields through reflection.
        /// </summary>
        MonoBehaviour getNoiseAndGrainEffect()
        {
            return _effectCamera.gameObject.GetComponent("NoiseAndGrain") as MonoBehaviour;
        }

        void endAnimation()
        {
            // A sound under the effect texture is stopped: destroyed if running, otherwise its
            // component is removed.
            Action.PlayAudioSource playAudioSource = _effectCamera.EffectTexture.gameObject.GetComponentInChildren<Action.PlayAudioSource>();
            if (playAudioSource != null)
            {
                if (playAudioSource.IsRunning)
                {
                    playAudioSource.destroySound();
                }
                else
                {
                    Destroy(playAudioSource);
                }
            }

            setCameraFilterEnabled(false);

            MonoBehaviour noiseAndGrainEffect = getNoiseAndGrainEffect();
            FieldInfo intensityMultiplierField = noiseAndGrainEffect.GetType().GetField("intensityMultiplier");
            // The starting intensity is read once so the tween scales down from it.
            float intensityMultiplier = (float) intensityMultiplierField.GetValue(noiseAndGrainEffect);

            Camera camera = _effectCamera.GetComponent<Camera>();
            SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(camera.gameObject, true);

            Action.TweenValue tweenValue = sequenceGroup.addAction<Action.TweenValue>();
            tweenValue.Duration = 1.0f;
            tweenValue.EaseType = EaseType.InOutSine;
            // value runs from 0 to 1, giving intensity × (1 − value); a start of 2 passes 1 at the
            // midpoint and ends at 0, while the noise component itself stays enabled.
            tweenValue.OnUpdate += delegate (float value)
            {
                intensityMultiplierField.SetValue(noiseAndGrainEffect, intensityMultiplier - (intensityMultiplier * value));
            };
        }

        /// <summary>
        /// Switches the VCR and glitch filter components together; both must exist on the effect
        /// camera.
        /// </summary>
        public void setCameraFilterEnabled(bool isEnabled)
        {
            GameObject cameraObject = _effectCamera.gameObject;
            cameraObject.GetComponent<CameraFilterPack_TV_Vcr>().enabled = isEnabled;
            cameraObject.GetComponent<CameraFilterPack_FX_Glitch1>().enabled = isEnabled;
        }
    }
}
