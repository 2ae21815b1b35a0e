/*
 * Shows a short U-value preview for one construction and opens a detail window for it on request.
 * As an observer of construction changes, OnNext only marks the value stale and OnCompleted
 * recalculates it once, so a batch of notifications costs one calculation. The constructor
 * calculates right away, so _heatTransferValue exists before SelectCommand can run.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class HeatTransferViewModel : NotifyingObject, IObserver<ConstructionArgument>
{
    private readonly Construction _construction;
    private HeatTransferValue? _heatTransferValue;

    public ObservableObject<string> UValueContentPreview { get; } = new(string.Empty, null);

    private bool _requiresRecalculation = true;

    public HeatTransferViewModel(Construction construction)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));

        SelectCommand = new RelayCommand(OpenUValueView);
        Recalculate();
    }

    public RelayCommand SelectCommand { get; }

    private void OpenUValueView(object? sender, EventArgs e)
    {
        // This throws only if no calculation has stored a value, which the constructor prevents.
        UValueViewModel viewModel = new(_heatTransferValue ?? throw new InvalidOperationException("Unable to get _heatTransferValue."));
        UValueView window = new() { DataContext = viewModel };
        window.ShowDialog();
    }

    /// <summary>
    /// Errors reported by the observed source are rethrown to the caller that reports them.
    /// </summary>
    public void OnError(Exception error) => throw error;

    public void OnNext(ConstructionArgument value) => _requiresRecalculation = true;

    /// <summary>
    /// If OnCompleted arrives without a preceding OnNext, nothing is recalculated.
    /// </summary>
    public void OnCompleted()
    {
        if (_requiresRecalculation)
        {
            Recalculate();
        }
    }

    private void Recalculate()
    {
        HeatTransferValue heatTransferValue = HeatTransferValueCalculator.Calculate(_construction);
        UValueContentPreview.Value = "~" + heatTransferValue.UValueText;
        _heatTransferValue = heatTransferValue;
        _requiresRecalculation = false;
    }
}
