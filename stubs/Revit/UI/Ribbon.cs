// Stand-in for the Autodesk Revit API (not the real library): the ribbon an add-in builds (panels, push buttons,
// split buttons, stacked buttons, images, tooltips, contextual help). Nothing is drawn; what a host reads back (items,
// texts, stacking, separators) is recorded; images, tooltips and help are taken and not shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// RibbonPanel turns each item data into its button through one factory that rejects a name
    /// already used on the panel; pull-down and split buttons keep their own list of push buttons;
    /// a separator is stored as a flag on the item it follows.
    /// </summary>
    public enum ContextualHelpType
    {
        Url = 2,
        ChmFile = 4,
    }

    public class ContextualHelp
    {
        /// <summary>
        /// This stub ignores both arguments, whereas Revit keeps the help type and path for the
        /// item the help is attached to.
        /// </summary>
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
        }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        internal string Name { get; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; }
    }

    /// <summary>A button that runs the external command <see cref="ClassName"/> of the assembly <see cref="AssemblyName"/>.</summary>
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName ?? throw new ArgumentNullException(nameof(assemblyName));
            ClassName = className ?? throw new ArgumentNullException(nameof(className));
        }

        internal string AssemblyName { get; }

        internal string ClassName { get; }

        /// <summary>The class (an IExternalCommandAvailability) that tells when the button is enabled.</summary>
        public string AvailabilityClassName { internal get; set; } = string.Empty;
    }

    public class PulldownButtonData : ButtonData
    {
        internal PulldownButtonData(string name, string text) : base(name, text)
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
        internal RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
        }

        internal string Name { get; }

        public string ItemText { get; internal set; } = string.Empty;

        public string ToolTip { private get; set; }

        /// <summary>Taken, not drawn.</summary>
        public ImageSource ToolTipImage
        {
            set { }
        }

        /// <summary>Stand-in: whether the item sits in a stack of two or three small buttons.</summary>
        public bool IsStacked { get; internal set; }

        /// <summary>Stand-in: whether a separator follows the item on its panel or in its drop-down.</summary>
        public bool IsFollowedBySeparator { get; internal set; }

        public void SetContextualHelp(ContextualHelp contextualHelp)
        {
            if (contextualHelp is null)
                throw new ArgumentNullException(nameof(contextualHelp));
        }
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data) : base(data)
        {
            ItemText = data.Text;
        }

        /// <summary>Taken, not drawn.</summary>
        public ImageSource Image
        {
            set { }
        }

        /// <summary>Taken, not drawn.</summary>
        public ImageSource LargeImage
        {
            set { }
        }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }

        public string AssemblyName { get; }

        public string ClassName { get; }

        public string AvailabilityClassName { get; }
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

        /// <summary>
        /// Stored and never read: with no clicks here, CurrentButton changes only through its
        /// setter, while Revit, when this is true, makes the last used button current.
        /// </summary>
        public bool IsSynchronizedWithCurrentItem { private get; set; } = true;
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
            Title = name;
        }

        internal string Name { get; }

        public string Title { get; set; }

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
                // Revit also takes text boxes, combo boxes and other item data; this stub builds
                // only the three button kinds.
                default:
                    throw new Exceptions.ArgumentException($"The stand-in cannot add {itemData.GetType().Name}.");
            }
        }
    }
}
