/*
 * Shows the estimated U-values of a position as a table. There is one profile row, a value row
 * plus an edge-bond row for each filling kind with non-zero area, and a total row. The constructor
 * builds the rows in that order from a HeatTransferValue and loads them into UValueList in one
 * range call. Column headers are exposed as translated string properties.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel.HeatTransfer;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Dialog showing the estimated U-values of a position
/// </summary>
public sealed class UValueViewModel : DialogViewModel {

	/// <summary>
	/// Gets the info text
	/// </summary>
	public string InfoText { get; } = GlobalTranslation.Instance.Tx("Die Ermittlung der U-Werte der Position führte zu folgenden geschätzten Ergebnissen:", 900, 863);

	public string AreaText { get; } = GlobalTranslation.Instance.Tx("Bereich", 900, 747);

	/// <summary>
	/// The type column header is empty, so that column carries no title.
	/// </summary>
	public string TypeText { get; } = "";

	public string TypeValueText { get; } = GlobalTranslation.Instance.Tx("U-Wert/Psi-Wert", 900, 749);

	public string SurfaceOrLengthText { get; } = GlobalTranslation.Instance.Tx("Fläche oder Länge", 900, 750);

	public string Percentage { get; } = GlobalTranslation.Instance.Tx("Anteil", 900, 771);

	public string ProfilesText { get; } = GlobalTranslation.Instance.Tx("Profile", 900, 751);

	public string GlassesText { get; } = GlobalTranslation.Instance.Tx("Gläser", 900, 752);

	public string PanelsText { get; } = GlobalTranslation.Instance.Tx("Paneele", 900, 772);

	public string EdgeBandageText { get; } = GlobalTranslation.Instance.Tx("Randverbund", 900, 753);

	public string TotalText { get; } = GlobalTranslation.Instance.Tx("Gesamt", 900, 754);


	/// <summary>
	/// Gets the U-value list
	/// </summary>
	public ObservableCollectionRange<UValueItem> UValueList { get; } = new();

	/// <summary>
	/// Percentages are area shares of AreaTotal with one decimal, using the current culture's
	/// separator. For example, profile area 0.4 of a total of 2.0 gives "20.0%".
	/// </summary>
	public UValueViewModel(HeatTransferValue heatTransferValue) : base(GlobalTranslation.Instance.Tx("U-Wert Ermittlung", 900, 745)) {

		List<UValueItem> uValueItems = new List<UValueItem>();

		// Profile
		string profilePercentage = (heatTransferValue.AreaProfile / heatTransferValue.AreaTotal * 100).ToString("0.0");

		uValueItems.Add(new UValueItem(ProfilesText, "Uf", heatTransferValue.UValueProfileText, heatTransferValue.AreaProfileText, profilePercentage + "%"));

		// Name the filling in the edge bond header when glasses and panels are both present
		bool valueHeaderOnPsi = !heatTransferValue.FillingGlass.Area.AlmostZero(1e-7f) && !heatTransferValue.FillingPanel.Area.AlmostZero(1e-7f);

		// Glasses
		uValueItems.AddRange(GetUValueItemsForFilling(heatTransferValue.FillingGlass, GlassesText, "Ug", heatTransferValue.AreaTotal, valueHeaderOnPsi));

		// Panels
		uValueItems.AddRange(GetUValueItemsForFilling(heatTransferValue.FillingPanel, PanelsText, "Up", heatTransferValue.AreaTotal, valueHeaderOnPsi));

		// Total
		uValueItems.Add(new UValueItem(TotalText, "Uw", heatTransferValue.UValueText, heatTransferValue.AreaTotalText, "100%"));

		UValueList.AddRange(uValueItems, true);

		// Close-only dialog: the primary button is hidden and the cancel button is relabeled.
		PrimaryVisibility.Value = false;
		CancelText.Value = GlobalTranslation.Instance.Tx("Schließen", 900, 755);
	}


	/// <summary>
	/// Lazy iterator that yields nothing when the filling area is near zero, otherwise two rows.
	/// The first is the filling row with its share of areaTotal. The second is a Psi row that uses
	/// the spacer length and shows "-" as its percentage. It runs when the constructor's AddRange
	/// enumerates it.
	/// </summary>
	private IEnumerable<UValueItem> GetUValueItemsForFilling(HeatTransferFillingValue fillingValue, string valueHeader, string valueType, double areaTotal, bool valueHeaderOnPsi) {

		if(fillingValue.Area.AlmostZero(1e-7f))
			yield break;

		// Filling part
		string percentage = (fillingValue.Area / areaTotal * 100).ToString("0.0");
		yield return new UValueItem(valueHeader, valueType, fillingValue.UValueText, fillingValue.AreaText, percentage + "%");

		// Edge bondage part
		string headerText = valueHeaderOnPsi ? EdgeBandageText + " (" + valueHeader + ")" : EdgeBandageText;
		yield return new UValueItem(headerText, "Psi", fillingValue.PsiValueText, fillingValue.SpacerLengthText, "-");
	}

}
