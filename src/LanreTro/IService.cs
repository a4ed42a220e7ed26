namespace LanreTro
{
	/// <summary>
	/// One platform service; each call is sent on by its method name with its arguments in order.
	/// </summary>
	public interface IService : System.IDisposable
	{
		void Call(string methodName, params object[] args);
	}
}
