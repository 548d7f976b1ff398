// Stands in for NGUI's BetterList<T>: a growable array whose buffer and size are open, so items
// can be changed in place while it is enumerated.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			System.Array.Resize(ref buffer, size == 0 ? 32 : size * 2);
		buffer[size++] = item;
	}

	public bool Contains(T item)
	{
		return buffer != null && System.Array.IndexOf(buffer, item, 0, size) >= 0;
	}

	public bool Remove(T item)
	{
		int i = buffer == null ? -1 : System.Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		--size;
		System.Array.Copy(buffer, i + 1, buffer, i, size - i);
		buffer[size] = default(T);
		return true;
	}

	public void Clear() { size = 0; }

	public T[] ToArray()
	{
		T[] result = new T[size];
		if (size > 0) System.Array.Copy(buffer, result, size);
		return result;
	}
}
