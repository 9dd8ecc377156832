/// <summary>
/// A value shown on a book page that can be checked and applied on its own, without a full
/// update of the page.
/// </summary>
public interface UpdaterControl {
	/// <summary>True when the value shown differs from the current one.</summary>
	bool updated();
	/// <summary>Applies the current value.</summary>
	void updateValue();
}
