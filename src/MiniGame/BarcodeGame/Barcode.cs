/*
 * Holds inspector-assigned references for one barcode: the answer text mesh, an item key and the
 * answer object, exposed read-only. It adds no behavior beyond UiObject.
 */
using System;
using UnityEngine;
using TMPro;
using Shared;
using Shared.Action;
using MiniGame.BarcodeGame;

namespace MiniGame.BarcodeGame
{
    public class Barcode : UiObject
    {

        #region Serializable Members

        [SerializeField]
        private TextMeshPro _answerTextMesh;
        [SerializeField]
        private string _itemKey;
        [SerializeField]
        private GameObject _answerObject;

        #endregion

        #region Public Properties

        public TextMeshPro AnswerTextMesh { get { return _answerTextMesh; } }
        public string ItemKey { get { return _itemKey; } }
        public GameObject AnswerObject { get { return _answerObject; } }

        #endregion

    }
}
