using System;

namespace Elverex.AnyMap.Common
{
    /// <summary>
    /// What the app keeps between runs in ./AppState.xml (see PersistableStateXmlExtensions).
    /// </summary>
    public class PersistableState
    {
        public RunOnceFlags RunOnce { get; set; }
        public DateTime? TrialEndedDialogLastShown { get; set; }
        public string GpxPath { get; set; }
        public string CurrentMapName { get; set; }
        public bool CurrentMapIsOffline { get; set; }
        public MapExtent CurrentMapExtent { get; set; }
    }
}
