namespace GaltaVan.NetMemProfiler
{
	/// <summary>
	/// The kinds of GC roots the runtime reports.
	/// </summary>
	public enum GCRootType
	{
		/// <summary>
		/// RootOther is the zero value, so it is also the default of an unset field.
		/// </summary>
		RootOther,
		RootStack,
		RootFinalizer,
		RootHandle
	}
}
