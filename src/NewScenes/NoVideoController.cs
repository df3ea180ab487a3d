/*
 * Shows a popup saying no rewarded video is available. OnActive sets the texts, creates a logic
 * button and binds it to the BtnClose presenter, whose click closes the popup with Close(false).
 * The back key closes it with the parameterless Close().
 */
using UI.Presenters;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class NoVideoController : ALNOVIK.Controller
    {
        public XButton BtnClose;

        /// <summary>
        /// Created in OnActive and bound to BtnClose there, so each activation gets a new logic
        /// object.
        /// </summary>
        private global::UI.Logic.XButton _btnClose;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _content;

        [SerializeField]
        private Text _ok;

        public override string SceneName()
        {
            return "NoVideo";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            base.OnActive(data);

            _title.text = "NO VIDEO";
            _content.text = "There is no video available at the moment.\nPlease check back later.";
            _ok.text = "OK";

            _btnClose = new global::UI.Logic.XButton();
            BtnClose.AcceptLogic(_btnClose);

            _btnClose.OnClick += (global::UI.Logic.XButton target) => {
                ALNOVIK.SceneManager.Close(false);
            };
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close();
        }
    }
}
