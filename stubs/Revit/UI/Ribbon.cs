// Stand-in for the Autodesk Revit API (not the real library): the ribbon an add-in builds (panels, push buttons,
// split buttons, stacked buttons, images, tooltips, contextual help). Nothing is drawn; everything is recorded for a
// host to read back. Images are kept untyped inside, so the classes load under Mono, which has no WPF.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public enum ContextualHelpType
    {
        None = 0,
        ContextId = 1,
        Url = 2,
        Helpfile = 3,
        ChmFile = 4,
    }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
            HelpType = helpType;
            HelpPath = helpPath ?? string.Empty;
        }

        public ContextualHelpType HelpType { get; }

        public string HelpPath { get; set; }
    }

    public abstract class RibbonItemData
    {
        internal object _toolTipImage;

        protected RibbonItemData(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public string ToolTip { get; set; } = string.Empty;

        public string LongDescription { get; set; } = string.Empty;

        public ImageSource ToolTipImage { get => (ImageSource)_toolTipImage; set => _toolTipImage = value; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        internal object _image;
        internal object _largeImage;

        protected ButtonData(string name, string text) : base(name)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; set; }

        public ImageSource Image { get => (ImageSource)_image; set => _image = value; }

        public ImageSource LargeImage { get => (ImageSource)_largeImage; set => _largeImage = value; }
    }

    /// <summary>A button that runs the external command <see cref="ClassName"/> of the assembly <see cref="AssemblyName"/>.</summary>
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName ?? throw new ArgumentNullException(nameof(assemblyName));
            ClassName = className ?? throw new ArgumentNullException(nameof(className));
        }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        /// <summary>The class (an IExternalCommandAvailability) that tells when the button is enabled.</summary>
        public string AvailabilityClassName { get; set; } = string.Empty;
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public abstract class RibbonItem
    {
        private object _toolTipImage;
        private ContextualHelp _contextualHelp;

        internal RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ToolTip = data.ToolTip;
            LongDescription = data.LongDescription;
            _toolTipImage = data._toolTipImage;
        }

        public string Name { get; }

        public string ItemText { get; set; } = string.Empty;

        public string ToolTip { get; set; }

        public string LongDescription { get; set; }

        public ImageSource ToolTipImage { get => (ImageSource)_toolTipImage; set => _toolTipImage = value; }

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        /// <summary>Stand-in: whether the item sits in a stack of two or three small buttons.</summary>
        public bool IsStacked { get; internal set; }

        /// <summary>Stand-in: whether a separator follows the item on its panel or in its drop-down.</summary>
        public bool IsFollowedBySeparator { get; internal set; }

        /// <summary>Stand-in: whether images were set (they are not drawn).</summary>
        public bool HasToolTipImage => _toolTipImage != null;

        public void SetContextualHelp(ContextualHelp contextualHelp)
        {
            _contextualHelp = contextualHelp ?? throw new ArgumentNullException(nameof(contextualHelp));
        }

        public ContextualHelp GetContextualHelp() => _contextualHelp;
    }

    public class RibbonButton : RibbonItem
    {
        private object _image;
        private object _largeImage;

        internal RibbonButton(ButtonData data) : base(data)
        {
            ItemText = data.Text;
            _image = data._image;
            _largeImage = data._largeImage;
        }

        public ImageSource Image { get => (ImageSource)_image; set => _image = value; }

        public ImageSource LargeImage { get => (ImageSource)_largeImage; set => _largeImage = value; }

        /// <summary>Stand-in: whether a small / large image was set (they are not drawn).</summary>
        public bool HasImage => _image != null;

        public bool HasLargeImage => _largeImage != null;
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> _items = new List<PushButton>();

        internal PulldownButton(PulldownButtonData data) : base(data)
        {
        }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (buttonData is null)
                throw new ArgumentNullException(nameof(buttonData));
            if (_items.Any(item => item.Name == buttonData.Name))
                throw new Exceptions.ArgumentException($"The name '{buttonData.Name}' is already in use.");

            var button = new PushButton(buttonData);
            _items.Add(button);
            return button;
        }

        public void AddSeparator()
        {
            if (_items.Count > 0)
                _items[_items.Count - 1].IsFollowedBySeparator = true;
        }

        public IList<PushButton> GetItems() => _items.ToList();
    }

    public class SplitButton : PulldownButton
    {
        private PushButton _currentButton;

        internal SplitButton(SplitButtonData data) : base(data)
        {
        }

        /// <summary>The button shown on top; the first one added until set.</summary>
        public PushButton CurrentButton
        {
            get => _currentButton ?? GetItems().FirstOrDefault();
            set
            {
                if (value is null || !GetItems().Contains(value))
                    throw new Exceptions.ArgumentException("The button does not belong to this split button.");

                _currentButton = value;
            }
        }

        public bool IsSynchronizedWithCurrentItem { get; set; } = true;
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
            Title = name;
        }

        public string Name { get; }

        public string Title { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            var item = Create(itemData);
            _items.Add(item);
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => AddStacked(item1, item2);

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => AddStacked(item1, item2, item3);

        public void AddSeparator()
        {
            if (_items.Count > 0)
                _items[_items.Count - 1].IsFollowedBySeparator = true;
        }

        public IList<RibbonItem> GetItems() => _items.ToList();

        private IList<RibbonItem> AddStacked(params RibbonItemData[] itemData)
        {
            if (itemData.Any(data => data is SplitButtonData))
                throw new Exceptions.ArgumentException("Split buttons cannot be stacked.");

            var items = itemData.Select(Create).ToList();
            foreach (var item in items)
            {
                item.IsStacked = true;
                _items.Add(item);
            }

            return items;
        }

        private RibbonItem Create(RibbonItemData itemData)
        {
            if (itemData is null)
                throw new ArgumentNullException(nameof(itemData));
            if (_items.Any(item => item.Name == itemData.Name))
                throw new Exceptions.ArgumentException($"The name '{itemData.Name}' is already in use on the panel '{Name}'.");

            switch (itemData)
            {
                case PushButtonData pushButtonData:
                    return new PushButton(pushButtonData);
                case SplitButtonData splitButtonData:
                    return new SplitButton(splitButtonData);
                case PulldownButtonData pulldownButtonData:
                    return new PulldownButton(pulldownButtonData);
                default:
                    throw new Exceptions.ArgumentException($"The stand-in cannot add {itemData.GetType().Name}.");
            }
        }
    }
}
