/// <summary>
/// Host that exposes the grid providing the array data
/// </summary>
public sealed class TypedArrayHost : ArrayHostBase {
	public TypedArrayHost( IArrayGridHost host )
		: base( host ) {
	}

	/// <summary>
	/// The constructor accepts only an IArrayGridHost, so this cast holds for the host passed
	/// there.
	/// </summary>
	public IArrayGridHost GetArrayHost() {
		return (IArrayGridHost)this.GetHost();
	}
}
