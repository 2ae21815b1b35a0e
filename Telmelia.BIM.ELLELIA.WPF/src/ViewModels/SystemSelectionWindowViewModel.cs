using System.Windows.Input;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.Core.Imaging;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// System selection window view model
/// </summary>
public sealed class SystemSelectionWindowViewModel : NotifyingObject, IDisposable {
	/// <summary>
	/// The page currently shown; it is always the top of _selectionViewModelStack after Next or
	/// Back.
	/// </summary>
	private SelectionViewModel? _selectionViewModel;

	/// <summary>
	/// Dialog Result for views
	/// </summary>
	public ObservableObject<bool?> DialogResult { get; } = new ObservableObject<bool?>();

	/// <summary>
	/// History of opened pages. Back pops and disposes the top page, and an empty stack closes the
	/// window.
	/// </summary>
	private readonly Stack<SelectionViewModel> _selectionViewModelStack = new Stack<SelectionViewModel>();
	

	private SystemSelectionWindowViewModel(ImageCache programIcon) {
		if (programIcon is null)
			throw new ArgumentNullException(nameof(programIcon));

		EscapeCommand = new RelayCommand(OnGoBackCommand);
		MouseDownCommand = new RelayCommand(OnMouseDownCommand);
		if (programIcon.TryGetImage(out byte[]? iconArray))
			WindowIcon = iconArray;
	}


	/// <summary>
	/// The window icon
	/// </summary>
	public byte[]? WindowIcon { get; }
	

	/// <summary>
	/// Create a view model including group selection and suite selection
	/// </summary>
	/// <param name="model">Group </param>
	public static SystemSelectionWindowViewModel CreateGroupSuiteSelection(GroupSelectionModel model) {
		if (model is null)
			throw new ArgumentNullException(nameof(model));

		// A window with only group selection; suite pages are pushed once a group is picked.
		SystemSelectionWindowViewModel viewModel = new SystemSelectionWindowViewModel(model.StartupInformations.ProgramIcon);
		viewModel.CreateGroupTab(model);
		return viewModel;
	}

	/// <summary>
	/// Create a view model including group selection and suite selection
	/// </summary>
	/// <param name="model">Model</param>
	/// <param name="groupModel">Group model</param>
	public static SystemSelectionWindowViewModel CreateSuiteSelection(SuiteSelectionModel model, GroupSelectionModel groupModel) {
		if (model is null)
			throw new ArgumentNullException(nameof(model));
		if (groupModel is null)
			throw new ArgumentNullException(nameof(groupModel));

		// The group page is pushed first, so going back from the suites returns to the groups
		// instead of closing the window.
		SystemSelectionWindowViewModel viewModel = new SystemSelectionWindowViewModel(model.StartupInformations.ProgramIcon);
		viewModel.CreateGroupTab(groupModel);
		viewModel.CreateSuiteTab(model);
		return viewModel;
	}


	/// <summary>
	/// Key down for ESC
	/// </summary>
	public RelayCommand EscapeCommand { get; }

	/// <summary>
	/// Mouse down
	/// </summary>
	public RelayCommand MouseDownCommand { get; }
	

	/// <summary>
	/// Create the view model for the group selection
	/// </summary>
	/// <param name="model">Groupd selection model</param>
	private void CreateGroupTab(GroupSelectionModel model) {
		GroupSelectionViewModel groupSelectionViewModel = new GroupSelectionViewModel(model);
		groupSelectionViewModel.OnBack += OnGoBackCommand;
		groupSelectionViewModel.OnNext += OnSelectedGroup;
		groupSelectionViewModel.OnClose += OnCloseCommand;
		Next(groupSelectionViewModel);
	}


	/// <summary>
	/// After selecting the group
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	/// <exception cref="InvalidCastException"></exception>
	private void OnSelectedGroup(object? sender, EventArgs e) {
		if (sender is not GroupSelectionViewModel groupSeletionViewModel)
			throw new InvalidCastException();
		// The selected group item's content must be the list of suites in that group; anything
		// else throws.
		if (groupSeletionViewModel.SelectedItem!.Content is not IReadOnlyList<SuiteDefinitionSelectionModel> suiteModels)
			throw new InvalidCastException();

		SuiteSelectionModel suiteSelectionModel = new SuiteSelectionModel(suiteModels, groupSeletionViewModel.Model.StartupInformations);
		CreateSuiteTab(suiteSelectionModel);
	}


	/// <summary>
	/// After selecting a suite
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	/// <exception cref="InvalidCastException"></exception>
	private void OnSelectedSuite(object? sender, EventArgs e) {
		if (sender is not SuiteSelectionViewModel suiteSelectionViewModel)
			throw new InvalidCastException();
		if (suiteSelectionViewModel.SelectedItem!.Content is not SuiteDefinitionSelectionModel suiteModel)
			throw new InvalidCastException();

		// Only suites that contain lift-and-slide systems need the container and the extra type
		// step.
		SystemContainer suiteContainer = suiteModel.CreateSystemContainer();

		// Check if systems with lift & slide are included in the selected suite
		// Start lift & side view
		if (suiteContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide) {
			// Suggests the preferred window filling from the suite's filling assignments; the
			// result may be null.
			FillingAssignment? suggestedFillingAssignment = new FillingPreferenceEstimator(suiteContainer.Suite.Item.FillingAssignments).GetPreferred(FillingType.Window);

			StartupInformations startupInformations = suiteSelectionViewModel.Model.StartupInformations;
			LiftAndSlideSelectionModel model = new LiftAndSlideSelectionModel(suiteContainer, startupInformations, suggestedFillingAssignment);
			CreateLiftAndSlideTab(model);
			return;
		}

		// No lift & slide => Open view
		DialogResult.Value = true;
	}


	/// <summary>
	/// Create the lift and slide selection
	/// </summary>
	/// <param name="model">Lift and slide selection model</param>
	private void CreateLiftAndSlideTab(LiftAndSlideSelectionModel model) {
		LiftAndSlideSelectionViewModel liftAndSlideVm = new LiftAndSlideSelectionViewModel(model);
		liftAndSlideVm.OnBack += OnGoBackCommand;
		liftAndSlideVm.OnNext += OnSelectedLiftAndSlide;
		Next(liftAndSlideVm);
	}

	/// <summary>
	/// After selecting a lift and slide type
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	/// <exception cref="ArgumentException"></exception>
	/// <exception cref="InvalidCastException"></exception>
	private void OnSelectedLiftAndSlide(object? sender, EventArgs e) {
		if (sender is not LiftAndSlideSelectionViewModel liftAndSlideViewModel)
			throw new ArgumentException();
		// The type must be a LiftAndSlideType or this throws; the chosen value is not otherwise
		// used here.
		if (liftAndSlideViewModel.SelectedItem!.Content is not LiftAndSlideType systemLiftAndSlide)
			throw new InvalidCastException();

		// Open FMS
		DialogResult.Value = true;
	}


	/// <summary>
	/// Create the view model for the suite selection
	/// </summary>
	/// <param name="model">Suite selection model</param>
	private void CreateSuiteTab(SuiteSelectionModel model) {
		SuiteSelectionViewModel systemSelectionViewModel = new SuiteSelectionViewModel(model);
		systemSelectionViewModel.OnBack += OnGoBackCommand;
		systemSelectionViewModel.OnNext += OnSelectedSuite;
		Next(systemSelectionViewModel);
	}


	#region Commands

	/// <summary>
	/// Mouse down command
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	private void OnMouseDownCommand(object? sender, EventArgs e) {
		// The parameter must be the MouseButtonEventArgs, or the casts throw.
		MouseButtonEventArgs eventArgs = (MouseButtonEventArgs)((ExecuteRelayCommandEventArgs)e).Parameter!;
		// XButton1 is the mouse back button; it goes back one page, like Escape.
		if (eventArgs.ChangedButton == MouseButton.XButton1)
			Back();
	}

	/// <summary>
	/// Go back command
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	private void OnGoBackCommand(object? sender, EventArgs e) {
		Back();
	}


	/// <summary>
	/// Cancel command
	/// </summary>
	/// <param name="sender">Sender</param>
	/// <param name="e">Event</param>
	private void OnCloseCommand(object? sender, bool e) {
		DialogResult.Value = e;
	}
	#endregion


	/// <summary>
	/// Current selection view model
	/// </summary>
	public SelectionViewModel? SelectionViewModel {
		get { return _selectionViewModel; }
		set {
			// Raises PropertyChanged only when a different view model is assigned.
			if (_selectionViewModel == value)
				return;
			_selectionViewModel = value; 
			OnPropertyChanged(nameof(SelectionViewModel));
		}
	}


	/// <summary>
	/// Go to next view model
	/// </summary>
	/// <param name="viewModel">Next view model</param>
	/// <exception cref="ArgumentNullException"></exception>
	private void Next(SelectionViewModel viewModel) {
		this.SelectionViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
		_selectionViewModelStack.Push(this.SelectionViewModel);
	}

	/// <summary>
	/// Go to previous view model
	/// </summary>
	private void Back() {
		// Every page closed by going back is disposed right away and is never shown again.
		SelectionViewModel disposableViewModel = _selectionViewModelStack.Pop();
		disposableViewModel.Dispose();

		// No previews view model => Close window
		if (_selectionViewModelStack.Count == 0) {
			// Going back from the first page cancels the dialog with a false result.
			DialogResult.Value = false;
			return;
		}
 
		this.SelectionViewModel = _selectionViewModelStack.Peek();
	}

	public void Dispose() {
		// Disposes every page still open; pages already popped by Back were disposed there.
		while (_selectionViewModelStack.Count != 0) {
			SelectionViewModel disposableViewModel = _selectionViewModelStack.Pop();
			disposableViewModel.Dispose();
		}
	}

}
