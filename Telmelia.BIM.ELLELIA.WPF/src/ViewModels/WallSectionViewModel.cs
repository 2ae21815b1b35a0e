/*
 * Edits a wall section template and draws a live preview of it. The view model keeps one settings
 * object; integer inputs, boolean properties and translated labels bind to it, and every edit
 * writes straight into that object and redraws the preview through the Skia renderer. Assigning
 * WallSectionConfiguration swaps the object and pushes all its values back into the inputs, with
 * redraws held off by an update controller until the end so only one preview is built. Each redraw
 * rebuilds wall and optional sill data from the settings and turns them into render elements
 * through the part and render factories, using the injected section profile container.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class WallSectionViewModel : NotifyingObject
    {
        /// <summary>
        /// Section profiles handed to the part factory on every redraw; required, a null value
        /// throws in the constructor.
        /// </summary>
        private readonly SectionElementSynchronizedContainer _wallSectionProfileContainer;

        /// <summary>
        /// The label texts are looked up on every read rather than stored.
        /// </summary>
        public string WallTypText => GlobalTranslation.Instance.Tx("Wandtyp:", 900, 417);

        public string OverallStrengthWallText => GlobalTranslation.Instance.Tx("Gesamtstärke Wand:", 900, 418);

        public string StrengthInnerShellText => GlobalTranslation.Instance.Tx("Stärke Innenschale:", 900, 419);

        public string WallTypSingleWallText => GlobalTranslation.Instance.Tx("Einschalig", 900, 420);

        public string WallTypDoubleWallText => GlobalTranslation.Instance.Tx("Zweischalig", 900, 421);

        public string StrengthOuterShellText => GlobalTranslation.Instance.Tx("Stärke Außenschale:", 900, 422);

        public string LimitStopText => GlobalTranslation.Instance.Tx("Anschlag:", 900, 423);

        public string LimitStopInsideText => GlobalTranslation.Instance.Tx("Innen", 900, 424);

        public string LimitStopOutsideText => GlobalTranslation.Instance.Tx("Außen", 900, 425);

        public string DistanceText => GlobalTranslation.Instance.Tx("Abstand:", 900, 426);

        public string ElementEdgesInsideText => GlobalTranslation.Instance.Tx("Innen:", 900, 427);

        public string ElementEdgesOutsideText => GlobalTranslation.Instance.Tx("Außen:", 900, 428);

        public string ElementEdgesLeftText => GlobalTranslation.Instance.Tx("Links:", 900, 429);

        public string ElementEdgesRightText => GlobalTranslation.Instance.Tx("Rechts:", 900, 430);

        public string ElementEdgesTopText => GlobalTranslation.Instance.Tx("Oben:", 900, 431);

        public string ElementEdgesDownText => GlobalTranslation.Instance.Tx("Unten:", 900, 432);

        public string ElementEdgesDescriptionText => GlobalTranslation.Instance.Tx("Abstände zu den Elementkanten:", 900, 433);

        public string WallConnectionDescriptionText => GlobalTranslation.Instance.Tx("Wand", 900, 865);

        public string BottomConnectionDescriptionText => GlobalTranslation.Instance.Tx("Anschluss unten:", 900, 864);

        public string FloorConnectionDescriptionText => GlobalTranslation.Instance.Tx("Fußboden", 900, 866);

        public string TopConnectionDescriptionText => GlobalTranslation.Instance.Tx("Anschluss oben:", 900, 868);

        public string CeilingConnectionDescriptionText => GlobalTranslation.Instance.Tx("Decke", 900, 869);

        public string SillText => GlobalTranslation.Instance.Tx("Fensterbank:", 900, 1045);

        public string SillHeightProfileText => GlobalTranslation.Instance.Tx("Höhe Zusatzprofil:", 900, 1046);

        public string SillDepthProfileText => GlobalTranslation.Instance.Tx("Tiefe Zusatzprofil:", 900, 1047);

        public string SillLedgeDepthText => GlobalTranslation.Instance.Tx("Überstand:", 900, 1048);

        public string SillLedgeTiltText => GlobalTranslation.Instance.Tx("Neigung:", 900, 1049);

        /// <summary>
        /// Signed range -1000 to 1000, used by the rebate and all eight element-edge inputs.
        /// </summary>
        private static readonly Range<int> _defaultDistanceRange = new Range<int>(-1000, 1000);

        /// <summary>
        /// Range 0 to 1000, used by the three strength inputs and the sill height, depth and ledge
        /// inputs.
        /// </summary>
        private static readonly Range<int> _positiveDistanceRange = new Range<int>(0, 1000);

        /// <summary>
        /// Range 0 to 75, used only by the sill tilt input.
        /// </summary>
        private static readonly Range<int> _tiltDistanceRange = new Range<int>(0, 75);

        /// <summary>
        /// While an update is open, InvokeRenderer returns at once; UpdateValuesInView uses this to
        /// batch its many property writes into a single redraw.
        /// </summary>
        private readonly UpdateController _updateController = new UpdateController();

        /// <summary>
        /// Starts as a fresh default settings object so the constructor can fill the inputs before
        /// any configuration is assigned; edits mutate whichever object this field holds at the
        /// time.
        /// </summary>
        private Core.Settings.WallSectionTemplateSettings _wallSectionConfiguration = new Core.Settings.WallSectionTemplateSettings();


        public IntegerValueViewModel OverallStrengthWallInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel StrengthInnerShellInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel StrengthOuterShellInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel RebateDistanceInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesInsideLeftInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesOutsideLeftInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesInsideRightInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesOutsideRightInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesInsideTopInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesOutsideTopInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesInsideDownInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel ElementEdgesOutsideDownInput { get; } = new IntegerValueViewModel(_defaultDistanceRange);

        public IntegerValueViewModel SillProfileHeightInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel SillProfileDepthInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel SillLedgeDepthInput { get; } = new IntegerValueViewModel(_positiveDistanceRange);

        public IntegerValueViewModel SillLedgeTiltInput { get; } = new IntegerValueViewModel(_tiltDistanceRange);

        public SkiaRenderable Renderer { get; } = new SkiaRenderable(5);


        /// <summary>
        /// Wires each integer input to the settings property it edits, then fills the inputs from
        /// the default settings and draws once. A resize of the preview control redraws, and each
        /// redraw re-centres the drawing.
        /// </summary>
        public WallSectionViewModel(SectionElementSynchronizedContainer wallSectionProfileContainer)
        {
            _wallSectionProfileContainer = wallSectionProfileContainer ?? throw new ArgumentNullException(nameof(wallSectionProfileContainer));

            Renderer.Control.SizeChanged += (_, _) => InvokeRenderer();

            OverallStrengthWallInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.OverallStrength = value);
            StrengthInnerShellInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.InteriorStrength = value);
            StrengthOuterShellInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.ExteriorStrength = value);

            RebateDistanceInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.RebateDistance = value);

            ElementEdgesInsideLeftInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.InteriorLeft = value);
            ElementEdgesInsideRightInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.InteriorRight = value);
            ElementEdgesInsideTopInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.InteriorTop = value);
            ElementEdgesInsideDownInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.InteriorBottom = value);
            ElementEdgesOutsideLeftInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.ExteriorLeft = value);
            ElementEdgesOutsideRightInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.ExteriorRight = value);
            ElementEdgesOutsideTopInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.ExteriorTop = value);
            ElementEdgesOutsideDownInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.ExteriorBottom = value);

            SillProfileHeightInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.SillProfileHeight = value);
            SillProfileDepthInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.SillProfileDepth = value);
            SillLedgeDepthInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.SillLedgeDepth = value);
            SillLedgeTiltInput.InputValueChangedEventHandler += UpdateDataUsingCallback((wallSectionConfiguration, value) => wallSectionConfiguration.SillLedgeTilt = value);

            // Running this last means every handler above is already attached when the inputs are
            // filled.
            UpdateValuesInView();
        }

        /// <summary>
        /// The returned handler reads _wallSectionConfiguration when the event fires, not when it
        /// is wired, so after WallSectionConfiguration is replaced the same handlers write into the
        /// new object; it then asks for a redraw.
        /// </summary>
        private EventHandler<int> UpdateDataUsingCallback(Action<Core.Settings.WallSectionTemplateSettings, int> action)
        {
            return (_, value) =>
            {
                action(_wallSectionConfiguration, value);
                InvokeRenderer();
            };
        }

        /// <summary>
        /// The setter keeps the given object itself, so later edits change the caller's instance.
        /// Null throws; there is no equality check, so assigning the same object again still
        /// refreshes every input and redraws.
        /// </summary>
        public Core.Settings.WallSectionTemplateSettings WallSectionConfiguration
        {
            get => _wallSectionConfiguration;
            set
            {
                _wallSectionConfiguration = value ?? throw new ArgumentNullException(nameof(value));

                // Listeners are notified before the inputs are refreshed; the flag getters already
                // read the new object at that point because they read through the field.
                OnPropertyChanged();

                UpdateValuesInView();
            }
        }

        /// <summary>
        /// The flag properties below have no equality check: each write, even of the same value,
        /// raises a property change and asks for a redraw, which is skipped only while an update is
        /// open.
        /// </summary>
        public bool WallSplit
        {
            get => _wallSectionConfiguration.WallSplit;
            set
            {
                _wallSectionConfiguration.WallSplit = value;

                OnPropertyChanged();

                InvokeRenderer();
            }
        }

        public bool UseExteriorReference
        {
            get => _wallSectionConfiguration.UseExteriorReference;
            set
            {
                _wallSectionConfiguration.UseExteriorReference = value;

                OnPropertyChanged();

                InvokeRenderer();
            }
        }

        public bool UseFloorReference
        {
            get => _wallSectionConfiguration.UseFloorReference;
            set
            {
                _wallSectionConfiguration.UseFloorReference = value;

                OnPropertyChanged();

                InvokeRenderer();
            }
        }

        public bool UseCeilingReference
        {
            get => _wallSectionConfiguration.UseCeilingReference;
            set
            {
                _wallSectionConfiguration.UseCeilingReference = value;

                OnPropertyChanged();

                InvokeRenderer();
            }
        }

        /// <summary>
        /// Reads true only when both the ledge and the profile flag are set, and a write sets both
        /// flags to the same value.
        /// </summary>
        public bool UseSill
        {
            get => _wallSectionConfiguration.SillLedgeAvailable && _wallSectionConfiguration.SillProfileAvailable;
            set
            {
                _wallSectionConfiguration.SillLedgeAvailable = value;
                _wallSectionConfiguration.SillProfileAvailable = value;

                OnPropertyChanged();

                InvokeRenderer();
            }
        }

        /// <summary>
        /// Re-assigns every bound property and input from the settings so the view shows them; the
        /// flag properties are assigned their own values only to raise change notifications. If
        /// setting InputValue raises the input's change event, the value is written back into the
        /// settings unchanged and the redraw it asks for is swallowed by the open update.
        /// </summary>
        private void UpdateValuesInView()
        {
            _updateController.BeginUpdate();

            WallSplit = _wallSectionConfiguration.WallSplit;

            UseExteriorReference = _wallSectionConfiguration.UseExteriorReference;
            UseFloorReference = _wallSectionConfiguration.UseFloorReference;
            UseCeilingReference = _wallSectionConfiguration.UseCeilingReference;

            ElementEdgesInsideLeftInput.InputValue = _wallSectionConfiguration.InteriorLeft.ToString();
            ElementEdgesInsideRightInput.InputValue = _wallSectionConfiguration.InteriorRight.ToString();
            ElementEdgesInsideTopInput.InputValue = _wallSectionConfiguration.InteriorTop.ToString();
            ElementEdgesInsideDownInput.InputValue = _wallSectionConfiguration.InteriorBottom.ToString();
            ElementEdgesOutsideLeftInput.InputValue = _wallSectionConfiguration.ExteriorLeft.ToString();
            ElementEdgesOutsideRightInput.InputValue = _wallSectionConfiguration.ExteriorRight.ToString();
            ElementEdgesOutsideTopInput.InputValue = _wallSectionConfiguration.ExteriorTop.ToString();
            ElementEdgesOutsideDownInput.InputValue = _wallSectionConfiguration.ExteriorBottom.ToString();

            OverallStrengthWallInput.InputValue = _wallSectionConfiguration.OverallStrength.ToString();
            StrengthInnerShellInput.InputValue = _wallSectionConfiguration.InteriorStrength.ToString();
            StrengthOuterShellInput.InputValue = _wallSectionConfiguration.ExteriorStrength.ToString();

            RebateDistanceInput.InputValue = _wallSectionConfiguration.RebateDistance.ToString();

            // Because UseSill needs both flags, mixed flags are cleared here: ledge true and
            // profile false read as false, and the write then sets both flags to false.
            UseSill = _wallSectionConfiguration.SillLedgeAvailable && _wallSectionConfiguration.SillProfileAvailable;

            SillProfileHeightInput.InputValue = _wallSectionConfiguration.SillProfileHeight.ToString();
            SillProfileDepthInput.InputValue = _wallSectionConfiguration.SillProfileDepth.ToString();
            SillLedgeDepthInput.InputValue = _wallSectionConfiguration.SillLedgeDepth.ToString();
            SillLedgeTiltInput.InputValue = _wallSectionConfiguration.SillLedgeTilt.ToString();

            // The update must be closed before the final redraw, or InvokeRenderer would return
            // early and the preview would keep its old drawing.
            _updateController.EndUpdate();

            InvokeRenderer();
        }

        /// <summary>
        /// Builds a new drawing from scratch on each call; nothing from the previous drawing is
        /// reused.
        /// </summary>
        private void InvokeRenderer()
        {
            if (_updateController.InUpdate)
            {
                return;
            }

            // Wall data is built from the whole settings object, so any edited field, including
            // strengths and edge distances, reaches the preview here.
            WallInformation wallInformation = WallSectionConverter.CreateWallInformation(_wallSectionConfiguration);
            // When UseSill is false, the part factory gets SillInformation.Empty instead of sill
            // data built from the settings.
            SillInformation sillInformation = UseSill ? WallSectionConverter.CreateSillInformation(_wallSectionConfiguration, SillInformation.Empty) : SillInformation.Empty;

            WallSectionPartFactory partFactory = WallSectionPartFactory.CreateControllerByConfiguration(wallInformation, sillInformation, _wallSectionProfileContainer);

            WallSectionRenderFactory renderFactory = new WallSectionRenderFactory(false);

            // ToList evaluates the element sequence once, before the list is handed to the
            // renderer.
            System.Collections.Generic.List<RenderElement> renderElements = renderFactory.CreateRenderElements(partFactory, SectionPerspective.Section).ToList();

            Renderer.SetRenderElements(renderElements);

            // The drawing is re-centred on every redraw, including the ones triggered by resizing
            // the control.
            Renderer.CenterDrawing();

            Renderer.Control.RenderCanvas();
        }
    }
}
