using System.Runtime.CompilerServices;

namespace CalendarWidget.Repository;

public class AsyncLazy<T>
{
	private readonly Lazy<Task<T>> _instance;

	/// <summary>
	/// The factory runs on the thread pool, at most once, on first await.
	/// </summary>
	public AsyncLazy(Func<T> factory)
	{
		_instance = new Lazy<Task<T>>(() => Task.Run(factory));
	}

	public AsyncLazy(Func<Task<T>> factory)
	{
		_instance = new Lazy<Task<T>>(() => Task.Run(factory));
	}

	// Implement this method so that the class is awaitable
	public TaskAwaiter<T> GetAwaiter()
	{
		// Every await shares the same cached task, including its result or exception.
		return _instance.Value.GetAwaiter();
	}
}
