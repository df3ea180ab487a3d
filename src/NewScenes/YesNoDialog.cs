/*
 * A two-button confirmation dialog: on activation it creates logic buttons and labels, binds them
 * to the serialized presenters, and fills the title and body from YesNoDialogData. Clicks report
 * Yes or No through the OnResult callback, which callers assign; with no callback set, clicks do
 * nothing.
 */
using System;
using UI.Logic;
using UI.Logic.Shop;
using UI.Presenters;
using UnityEngine;
using Util;
using ALNOVIK;

namespace NewScenes
{
	public class YesNoDialog : Controller
	{
		public Action<PopupYesNoResult> OnResult;
		public global::UI.Presenters.XButton YesBt;
		public global::UI.Presenters.XButton NoBt;
		public global::UI.Presenters.XLabel Content;
		public global::UI.Presenters.XLabel Title;

		override public string SceneName ()
		{
			return "YesNoDialog";
		}

		/// <summary>
		/// Fresh logic objects are made on every activation, so click handlers from an earlier
		/// showing are not reused; data that is not YesNoDialogData leaves both labels unset.
		/// </summary>
		override public void OnActive (ALNOVIK.Data data)
		{
            _yesBt = new global::UI.Logic.XButton();
			_noBt = new global::UI.Logic.XButton();
			_content = new global::UI.Logic.XLabel();
			_title = new global::UI.Logic.XLabel();

			_yesBt.OnClick += (global::UI.Logic.XButton _) => {
				if (OnResult != null) {
					OnResult(PopupYesNoResult.Yes);
				}
			};
			_noBt.OnClick += (global::UI.Logic.XButton _) => {
				if (OnResult != null) {
					OnResult(PopupYesNoResult.No);
				}
			};

			YesBt.AcceptLogic (_yesBt);
			NoBt.AcceptLogic (_noBt);
			Content.AcceptLogic (_content);
			Title.AcceptLogic (_title);

			var yesNo = data as YesNoDialogData;
			if(yesNo != null) {
				_content.Value = yesNo.Content;
				_title.Value = yesNo.Title;
			}
		}

		private global::UI.Logic.XButton _yesBt;
		private global::UI.Logic.XButton _noBt;
		private global::UI.Logic.XLabel _content;
		private global::UI.Logic.XLabel _title;

		public enum PopupYesNoResult {
			Yes,
			No
		}

		public class YesNoDialogData : ALNOVIK.Data {
			public string Content;
			public string Title;
		}
	}
}
