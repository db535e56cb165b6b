/*
 * Holds a document's background sprite, asserts it was assigned, and returns it through
 * getBackgroundSprite.
 */
using Shared;
using UnityEngine;
using Debug = Shared.Debug;

namespace MiniGame.DocumentGame {
    public class DocumentUi : UiObject {
        [SerializeField] private tk2dBaseSprite _backgroundSprite;

        public override void Start() {
            base.Start();
            Debug.Assert(_backgroundSprite != null);
        }

        public tk2dBaseSprite getBackgroundSprite() {
            return _backgroundSprite;
        }
    }
}
