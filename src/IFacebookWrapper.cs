/// <summary>
/// The Facebook wrapper as a service. AbstractFBWrapper implements it; the game reaches the
/// wrapper only through FBWrapper.Instance, so no member is called through the interface.
/// </summary>
public interface IFacebookWrapper {
}
