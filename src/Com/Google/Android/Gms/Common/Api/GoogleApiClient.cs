namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// Represents the result of running a GoogleApiClient method.
	/// </summary>
	public interface Result
	{
		/// <summary>
		/// Gets the Status of the operation.
		/// Returns the status of the operation.
		/// </summary>
		Com.Google.Android.Gms.Common.Api.Status getStatus();
	}

	/// <summary>
	/// Interface ResultCallback.
	/// </summary>
	public interface ResultCallback<R> where R : Result
	{
		/// <summary>
		/// Called when a result is available.
		/// Param result The result from running the API. You should check the    <code>Status</code> to ensure that the method succeeded.
		/// </summary>
		void onResult(R result);
	}
}
