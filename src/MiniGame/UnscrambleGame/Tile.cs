/*
 * Makes one draggable letter tile in a row that the player reorders. A touch lifts the tile one
 * unit along -z and drags it along x only, fading the resting neighbour it overlaps most closely.
 * On release the two tiles swap their stored rest positions, both tween home, and each drops back
 * one unit. While a tile is touched or tweening it reports itself as moving, which blocks new
 * touches on it and lets the owning screen wait before checking the order. Tiles locked by a hint
 * lose their collider and are skipped by overlap and fade logic.
 */
using System.Collections.Generic;
using Shared;
using Shared.GameObjectExtensions;
using UnityEngine;
using Debug = Shared.Debug;
using Action = Shared.Action;

namespace MiniGame.UnscrambleGame
{
    public class Tile : UiObject, ITouchHandler
    {
        [SerializeField]
        private TMPro.TextMeshPro _textMesh;

        [SerializeField]
        private ActionRoot _correctAction;

        /// <summary>
        /// Slot the tile returns to; swapping slots between two tiles is how letters get reordered.
        /// </summary>
        Vector3 _restPosition;

        /// <summary>
        /// Latest tween made by moveToRestPosition; null until the first move.
        /// </summary>
        ActionGroup _moveAction;

        bool _isTouched;

        public override void Start()
        {
            base.Start();

            Debug.Assert(_textMesh != null, "No text mesh on tile.");
            Debug.Assert(_correctAction != null, "No correct action on tile.");

            // Whatever position the tile has when Start runs becomes its first slot.
            _restPosition = transform.position;

            SingletonBehavior<TouchManager>.Instance.addTouchHandler(this);
        }

        public void setText(string text)
        {
            _textMesh.text = text;
        }

        public string getText()
        {
            return _textMesh.text;
        }

        /// <summary>
        /// True while a finger holds the tile or its newest tween has not finished.
        /// </summary>
        public bool getIsMoving()
        {
            return _isTouched || (_moveAction != null && !_moveAction.IsDone);
        }

        public void onTouchesBegan(List<TouchData> touchDataList)
        {
            _isTouched = true;

            // Lifts the dragged tile in front of the others; the trigger at the end of
            // moveToRestPosition undoes it.
            transform.position += Vector3.back;
        }

        public void onTouchesMoved(List<TouchData> touchDataList)
        {
            // Only the first touch and only its x delta are used, so tiles slide horizontally.
            Vector3 delta = gameObject.GetDeltaWorldPosition(touchDataList[0], tk2dCamera.Instance.GetComponent<Camera>());
            gameObject.transform.position += Vector3.right * delta.x;

            updateTileColors(true);
        }

        /// <summary>
        /// Fades the tile under the dragged one to half alpha and restores full alpha on every
        /// other tile with an enabled collider, so locked tiles keep the 0.25 alpha set in
        /// moveToCorrectPosition.
        /// </summary>
        void updateTileColors(bool shouldAlphaOutClosest)
        {
            Tile closestTile = null;
            if (shouldAlphaOutClosest)
            {
                closestTile = getClosestTile();
            }

            Tile[] tiles = transform.parent.GetComponentsInChildren<Tile>();
            foreach (Tile tile in tiles)
            {
                if (tile.GetComponent<Collider>().enabled)
                {
                    if (tile == closestTile)
                    {
                        tile.setAlphaColor(0.5f);
                    }
                    else
                    {
                        tile.setAlphaColor(1.0f);
                    }
                }
            }
        }

        void setAlphaColor(float alpha)
        {
            tk2dBaseSprite sliced = GetComponentInChildren<tk2dBaseSprite>();
            sliced.color = ColorTool.SetAlpha(sliced.color, alpha);

            TMPro.TextMeshPro textMesh = GetComponentInChildren<TMPro.TextMeshPro>();
            textMesh.color = ColorTool.SetAlpha(textMesh.color, alpha);
        }

        /// <summary>
        /// Picks, among resting unlocked siblings whose colliders overlap this one, the one with
        /// the nearest centre by squared distance; returns null when none overlap.
        /// </summary>
        Tile getClosestTile()
        {
            Tile closestTile = null;

            List<Tile> overlapTiles = new List<Tile>();
            Tile[] tiles = transform.parent.GetComponentsInChildren<Tile>();
            Bounds bounds = GetComponent<Collider>().bounds;
            // Subtracting Vector3.back moves the bounds one unit along +z, cancelling the lift
            // from onTouchesBegan so the tiles are compared at the same depth.
            bounds.center -= Vector3.back;
            foreach (Tile tile in tiles)
            {
                // Moving tiles are excluded, so a tile still tweening home cannot become a swap
                // target.
                if (tile != this && !tile.getIsMoving() && tile.GetComponent<Collider>().enabled)
                {
                    if (tile.GetComponent<Collider>().bounds.Intersects(bounds))
                    {
                        overlapTiles.Add(tile);
                    }
                }
            }

            if (overlapTiles.Count > 0)
            {
                closestTile = overlapTiles[0];
                float distance = float.MaxValue;
                for (int i = 0; i < overlapTiles.Count; i++)
                {
                    float newDistance = (overlapTiles[i].transform.position - transform.position).sqrMagnitude;
                    if (newDistance < distance)
                    {
                        distance = newDistance;
                        closestTile = overlapTiles[i];
                    }
                }
            }

            return closestTile;
        }

        public void onTouchesEnded(List<TouchData> touchDataList)
        {
            // With no overlap the tile just returns to its own slot; otherwise it trades slots
            // with the overlapped tile.
            Tile closestTile = getClosestTile();
            if (closestTile == null)
            {
                moveToRestPosition();
            }
            else
            {
                Vector3 temp = closestTile._restPosition;
                closestTile._restPosition = _restPosition;
                _restPosition = temp;

                moveToRestPosition();

                // The partner is lifted too, because its own end-of-move trigger lowers it one
                // unit.
                closestTile.transform.position += Vector3.back;
                closestTile.moveToRestPosition();
            }

            _isTouched = false;

            updateTileColors(false);
        }

        /// <summary>
        /// Used by the hint: this tile takes the slot of correctPositionTile, which moves into this
        /// tile's old slot, both lifted first as each tween ends by lowering its tile. With or
        /// without a swap, this tile is faded to 0.25 and its collider disabled, locking it out of
        /// dragging, overlap tests and colour updates.
        /// </summary>
        public void moveToCorrectPosition(Tile correctPositionTile)
        {
            if (this != correctPositionTile)
            {
                Vector3 temp = correctPositionTile._restPosition;
                correctPositionTile._restPosition = _restPosition;
                _restPosition = temp;

                transform.position += Vector3.back;
                moveToRestPosition();

                correctPositionTile.transform.position += Vector3.back;
                correctPositionTile.moveToRestPosition();
            }

            setAlphaColor(0.25f);

            GetComponent<Collider>().enabled = false;
        }

        void moveToRestPosition()
        {
            // Each call replaces _moveAction, so getIsMoving tracks only the newest tween.
            _moveAction = ActionGroup.Create<SequenceGroup>(gameObject, true);

            Action.MoveTo moveTo = _moveAction.addAction<Action.MoveTo>();
            moveTo.Target = gameObject;
            moveTo.Duration = 0.4f;
            moveTo.EaseType = EaseType.OutBack;
            moveTo.Position = _restPosition;
            // Only x and y are tweened, so the z lift survives until the trigger below removes it.
            moveTo.VectorComponents = VectorTweenComponent.X | VectorTweenComponent.Y;

            Action.TriggerEvent triggerEvent = _moveAction.addAction<Action.TriggerEvent>();
            triggerEvent.Event += delegate () { transform.position -= Vector3.back; };
        }

        /// <summary>
        /// Cancelling never swaps; the tile simply returns to its slot.
        /// </summary>
        public void onTouchesCanceled(List<TouchData> touchDataList)
        {
            moveToRestPosition();

            _isTouched = false;

            updateTileColors(false);
        }

        public bool checkCollision(Vector2 position)
        {
            bool isColliding = false;

            // UnscrambleGameUi disables the component after a win, which makes this return false.
            if (enabled)
            {
                // Touches are refused while a tween runs, so a tile cannot be grabbed mid-move.
                if (_moveAction == null || _moveAction.IsDone)
                {
                    Vector3 worldPoint = gameObject.ConvertScreenPointToWorld(position, tk2dCamera.Instance.GetComponent<Camera>());
                    // The touch point is set to the collider's own depth so Contains tests only x
                    // and y.
                    worldPoint.z = GetComponent<Collider>().bounds.center.z;

                    isColliding = GetComponent<Collider>().bounds.Contains(worldPoint);
                }
            }

            return isColliding;
        }

        public int getTouchPriority()
        {
            return 0;
        }

        /// <summary>
        /// Plays the serialized action set for a solved puzzle.
        /// </summary>
        public void onComplete()
        {
            _correctAction.play();
        }
    }
}
