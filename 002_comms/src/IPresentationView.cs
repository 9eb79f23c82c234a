/// <summary>
/// This interface is designed to be treated as an the visual layer in our MVVM design pattern.  This interface allows
/// for a more robust approach to the View side of the pattern, since we can create more robust interfaces that compose
/// nicely with our data fields.
/// </summary>
public interface IPresentationView<PM> where PM : IPresentation
{
	/// <summary>
	/// This is the Constructor replacement that a IView's handler object will call when its own OnLoad is called. The
	/// view should not be active when this is called.
	/// </summary>
	/// <param name="presentationModel">The presentation model specified within in this object - the ViewModel.</param>
	void Setup(PM presentationModel);
}
