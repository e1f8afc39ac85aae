using System;
using System.Collections.Generic;

/// <summary>
/// Reuses objects made by a factory. objects lists the ones handed out and not yet put back.
/// </summary>
public class ObjectPool<T>
{
	public List<T> objects = new List<T>();

	private Func<T> _factory;
	private Stack<T> _free = new Stack<T>();

	public ObjectPool(Func<T> factory, int initialSize = 0)
	{
		_factory = factory;
		for (int i = 0; i < initialSize; i++)
		{
			_free.Push(factory());
		}
	}

	public T GetObject()
	{
		T obj = _free.Count > 0 ? _free.Pop() : _factory();
		objects.Add(obj);
		return obj;
	}

	public void PutObject(T obj)
	{
		if (objects.Remove(obj))
		{
			_free.Push(obj);
		}
	}
}
