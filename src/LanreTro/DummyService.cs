namespace LanreTro
{
	/// <summary>
	/// A service with no desktop side, such as the JNI test: every call does nothing.
	/// </summary>
	public class DummyService : IService
	{
		public void Call(string methodName, params object[] args)
		{
		}

		public void Dispose()
		{
		}
	}
}
