// Stand-in for the Firebase Unity SDK's task extensions (Firebase.Extensions): continuations run on the main thread.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation, StandIn.Host.MainScheduler);
		}

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(continuation, StandIn.Host.MainScheduler);
		}
	}
}
