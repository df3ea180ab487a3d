namespace NewScenes.UI
{
    /// <summary>
    /// One page of the main UI's tab group. MainUIController calls OnCreateView once when it
    /// registers the page, then OnFocus on the page that is selected and OnLoseFocus on all others.
    /// </summary>
    public interface ITabView
    {
        void OnCreateView();

        void OnFocus();

        void OnLoseFocus();
    }
}
