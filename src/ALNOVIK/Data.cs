using System;

namespace ALNOVIK
{
    /// <summary>
    /// What an opener hands to a scene or view. OnShown runs after the controller's OnShown,
    /// OnHidden after its OnHidden; both get the controller.
    /// </summary>
    public class Data
    {
        public Action<Controller> OnShown;
        public Action<Controller> OnHidden;
    }
}
