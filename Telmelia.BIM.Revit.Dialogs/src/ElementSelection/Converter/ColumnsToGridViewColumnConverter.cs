/*
 * Builds a WPF GridView from a sequence of column descriptions, but fills in the columns later
 * rather than during conversion. Convert returns an empty GridView at once and queues
 * CreateColumns on that view's dispatcher at Background priority. CreateColumns then adds one
 * column per description, giving each a header that keeps the description in its Tag and a cell
 * template from GetDataTemplate. GetDataTemplate asks GetFrameworkElementFactory to pick a control
 * by the description's concrete type and bind its properties. Conversion runs one way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Converter;
public sealed class ColumnsToGridViewColumnConverter : IValueConverter
{
    /// <summary>
    /// Any value that is not an IEnumerable&lt;ColumnTemplate&gt;, null included, throws
    /// ArgumentException instead of returning a fallback.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not IEnumerable<ColumnTemplate> col)
        {
            throw new ArgumentException(message: "'value' is not a 'IEnumerable'");
        }

        GridView gridView = new()
        {
            AllowsColumnReorder = false,
        };

        // Materializing the sequence now means the deferred callback works on the items present at
        // conversion time rather than enumerating the source again later.
        List<ColumnTemplate> columnsList = col.ToList();

        if (gridView.Dispatcher is null)
        {
            throw new Exception(message: "Dispatcher is null.");
        }

        // The returned GridView has no columns at first and gains them only when the dispatcher
        // reaches this Background-priority work, so callers see an empty view until then and
        // cannot wait for completion.
        _ = gridView.Dispatcher.InvokeAsync(() =>
        {
            CreateColumns(columns: columnsList, gridView);
        }, DispatcherPriority.Background);

        return gridView;
    }

    private void CreateColumns(IEnumerable<ColumnTemplate> columns, GridView gridView)
    {
        foreach (ColumnTemplate column in columns)
        {
            // A null Header becomes an empty string, and the header's Tag keeps a reference to the
            // source template.
            GridViewColumnHeader columnHeader = new()
            {
                Content = column.Header ?? string.Empty,
                ToolTip = column.ToolTip,
                Tag = column,
            };

            GridViewColumn gridViewColumn = new()
            {
                Header = columnHeader,
                CellTemplate = GetDataTemplate(column),
            };

            // The width is assigned only when the template supplies one, so otherwise the column
            // keeps the GridViewColumn default.
            if (column.Width is not null)
            {
                gridViewColumn.Width = (double)column.Width;
            }

            gridView.Columns.Add(gridViewColumn);
        }
    }

    /// <summary>
    /// The factory becomes the template's VisualTree, so every cell gets its own control instance
    /// built from it.
    /// </summary>
    private DataTemplate GetDataTemplate(ColumnTemplate columnTemplate)
    {
        if (columnTemplate is null)
        {
            throw new ArgumentNullException(paramName: nameof(columnTemplate));
        }

        FrameworkElementFactory frameworkElementFactory = GetFrameworkElementFactory(columnTemplate);

        DataTemplate dataTemplate = new()
        {
            VisualTree = frameworkElementFactory,
        };

        return dataTemplate;
    }

    private FrameworkElementFactory GetFrameworkElementFactory(ColumnTemplate columnTemplate)
    {
        if (columnTemplate is null)
        {
            throw new ArgumentNullException(paramName: nameof(columnTemplate));
        }

        // The control is chosen by the template's runtime type. Each case binds only the paths
        // that are non-empty, and those paths resolve against the row item shown in the cell. Any
        // other subtype throws NotImplementedException carrying the type's name.
        switch (columnTemplate)
        {
            case TextColumnTemplate textColumnTemplate:
                FrameworkElementFactory textPresenterFactory = new(type: typeof(TextBlock));

                if (!string.IsNullOrEmpty(value: textColumnTemplate.TextBinding))
                {
                    textPresenterFactory.SetBinding(dp: TextBlock.TextProperty, binding: new Binding(path: textColumnTemplate.TextBinding));
                }

                return textPresenterFactory;

            case CheckBoxColumnTemplate checkBoxColumnTemplate:
                FrameworkElementFactory checkBoxFactory = new(type: typeof(CheckBox));

                if (!string.IsNullOrEmpty(value: checkBoxColumnTemplate.CheckedBinding))
                {
                    checkBoxFactory.SetBinding(dp: ToggleButton.IsCheckedProperty, binding: new Binding(path: checkBoxColumnTemplate.CheckedBinding));
                }

                if (!string.IsNullOrEmpty(value: checkBoxColumnTemplate.TextBinding))
                {
                    checkBoxFactory.SetBinding(dp: ContentControl.ContentProperty, binding: new Binding(path: checkBoxColumnTemplate.TextBinding));
                }

                return checkBoxFactory;

            case ComboBoxColumnTemplate comboBoxColumnTemplate:
                FrameworkElementFactory comboBoxFactory = new(type: typeof(ComboBox));

                if (!string.IsNullOrEmpty(value: comboBoxColumnTemplate.SourceBinding))
                {
                    comboBoxFactory.SetBinding(dp: ItemsControl.ItemsSourceProperty, binding: new Binding(path: comboBoxColumnTemplate.SourceBinding));
                }

                if (!string.IsNullOrEmpty(value: comboBoxColumnTemplate.SelectedBinding))
                {
                    comboBoxFactory.SetBinding(dp: Selector.SelectedItemProperty, binding: new Binding(path: comboBoxColumnTemplate.SelectedBinding));
                }

                if (!string.IsNullOrEmpty(value: comboBoxColumnTemplate.DisplayMemberPathBinding))
                {
                    // DisplayMemberPath is stored as a plain value rather than a binding, because
                    // the string itself is the property path that each item is displayed by.
                    comboBoxFactory.SetValue(dp: ItemsControl.DisplayMemberPathProperty, value: comboBoxColumnTemplate.DisplayMemberPathBinding);
                }

                return comboBoxFactory;

            case ImageColumnTemplate imageColumnTemplate:
                FrameworkElementFactory imageFactory = new(type: typeof(Image));

                // The 24 by 24 maxima with Uniform stretch shrink the image to fit while keeping
                // its aspect ratio. The margin of -1 lets it extend one pixel past the cell on
                // each side.
                imageFactory.SetValue(
                    dp: FrameworkElement.MarginProperty,
                    value: new Thickness(uniformLength: -1));
                imageFactory.SetValue(
                    dp: FrameworkElement.MaxHeightProperty,
                    value: 24.0d);
                imageFactory.SetValue(
                    dp: FrameworkElement.MaxWidthProperty,
                    value: 24.0d);
                imageFactory.SetValue(
                    dp: Image.StretchProperty,
                    value: Stretch.Uniform);

                if (!string.IsNullOrEmpty(value: imageColumnTemplate.ImageSource))
                {
                    imageFactory.SetValue(dp: Image.SourceProperty, new Binding(path: imageColumnTemplate.ImageSource));
                }

                if (!string.IsNullOrEmpty(value: imageColumnTemplate.ImageDescription))
                {
                    imageFactory.SetValue(dp: FrameworkElement.ToolTipProperty, new Binding(path: imageColumnTemplate.ImageDescription));
                }

                return imageFactory;

            case TextBoxColumnTemplate textBoxColumnTemplate:
                FrameworkElementFactory factory = new(type: typeof(TextBox));

                if (!string.IsNullOrEmpty(value: textBoxColumnTemplate.TextBinding))
                {
                    factory.SetBinding(dp: TextBox.TextProperty, binding: new Binding(path: textBoxColumnTemplate.TextBinding));
                }

                // Unlike the text binding, the content alignment is set every time, even when it
                // holds the default value.
                factory.SetValue(dp: Control.HorizontalContentAlignmentProperty, value: textBoxColumnTemplate.HorizontalContentAlignment);

                return factory;

            default:
                throw new NotImplementedException(message: columnTemplate.GetType().Name);
        }
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
