/*
 * Hosts the diagnostics tools on one GameObject. Update opens the bench when the hotspot triggers
 * and samples FPS data. OnGUI draws hotspot pulses, runs feature updates and, while the bench is
 * open, draws it scaled from a 768 by 1280 reference layout.
 */
using UnityEngine;
using Diagnostics;

namespace Nirvana
{
    [AddComponentMenu("Nirvana/Diagnostics/Diagnostics System")]
    [DisallowMultipleComponent]
    public sealed class DiagnosticsSystem : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy.
        /// </summary>
        private static DiagnosticsSystem instance;

        [SerializeField]
        [Tooltip("Whether to make the DiagnosticsSystem persist through scene loads.")]
        private bool makePersistent = true;

        [SerializeField]
        [Tooltip("Destroy self on release building.")]
        private bool destroyOnRelease = true;

        [SerializeField]
        [Tooltip("The hotspot for diagnostics.")]
        private HotSpotTrigger hotspot = new HotSpotTrigger();

        [SerializeField]
        [Tooltip("The generic config for diagnostics.")]
        private SystemPanel generic = new SystemPanel();

        [SerializeField]
        [Tooltip("The FPS profile config for diagnostics.")]
        private FpsPanel fpsProfiler = new FpsPanel();

        [SerializeField]
        [Tooltip("The memory profile config for diagnostics.")]
        private MemoryPanel memoryProfiler = new MemoryPanel();

        [Tooltip("The log config for diagnostics.")]
        [SerializeField]
        private LogPanel log = new LogPanel();

        private bool benchVisible;
        private DiagnosticsBench bench = new DiagnosticsBench();
        private FeatureUpdater updater = new FeatureUpdater();

        public DiagnosticsSystem()
        {
        }

        public static DiagnosticsSystem Instance { get { return instance; } }

        private void Awake()
        {
            // Debug.isDebugBuild is false in non-development player builds, so with this flag set
            // the whole GameObject is destroyed there and Instance is never set.
            if (this.destroyOnRelease && !Debug.isDebugBuild)
            {
                Object.Destroy(base.gameObject);
                return;
            }

            instance = this;
            if (this.makePersistent)
                Object.DontDestroyOnLoad(this);
            this.fpsProfiler.ResetSamples();
            this.log.Initialize();
        }

        private void Start()
        {
            // Log is a bench page but not an updater feature; AddPage order sets tab order, so the
            // system panel is the first tab.
            this.updater.AddFeature(this.generic);
            this.updater.AddFeature(this.fpsProfiler);
            this.updater.AddFeature(this.memoryProfiler);
            this.bench.AddPage(this.generic);
            this.bench.AddPage(this.fpsProfiler);
            this.bench.AddPage(this.memoryProfiler);
            this.bench.AddPage(this.log);
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void Update()
        {
            if (this.benchVisible == false && this.hotspot.IsTriggered())
                this.benchVisible = true;

            // While the bench is open with error tips on, the error flag is cleared, which stops
            // the red pulse drawn in OnGUI.
            if (this.benchVisible && this.generic.GetErrorTips() && this.log.GetErrorLogged())
                this.log.SetErrorLogged(false);

            this.fpsProfiler.UpdateSamples();
        }

        private void OnGUI()
        {
            // A logged error's red pulse takes priority over the white hotspot hint.
            if (this.generic.GetErrorTips() && this.log.GetErrorLogged())
                this.hotspot.DrawRedPulse();
            else if (this.generic.GetHotspotTips())
                this.hotspot.DrawWhitePulse();

            // OnGUI can run several times per frame, once per GUI event, so UpdateFeatures does
            // too.
            updater.UpdateFeatures();

            if (this.benchVisible)
            {
                Vector3 scale;
                // Scale maps the reference layout onto the screen, e.g. 1080 by 1920 portrait
                // gives 1080/768 = 1.40625 and 1920/1280 = 1.5, putting the window's bottom edge
                // at (50 + 1180) × 1.5 = 1845 px.
                if (Screen.height > Screen.width)
                    scale = new Vector3(Screen.width / 768f, Screen.height / 1280f, 1.0f);
                else scale = new Vector3(Screen.width / 1280f, Screen.height / 768f, 1.0f);

                // The previous matrix is restored so GUI drawn after this is not scaled.
                var matrix = GUI.matrix;
                GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
                this.benchVisible = this.bench.Draw(this);
                GUI.matrix = matrix;
            }
        }
    }
}
