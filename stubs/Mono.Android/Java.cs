// Stand-in for the Android host (Mono.Android): the Java base types the app uses.
using System;

namespace Java.Lang
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public class Object : IJavaObject
	{
		public Object() { }

		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		/// <summary>
		/// The handle is always zero, and the handle constructor keeps nothing, unlike Xamarin,
		/// where Handle is the object's JNI reference.
		/// </summary>
		public IntPtr Handle { get { return IntPtr.Zero; } }

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing) { }
	}

	public interface ICharSequence
	{
	}

	public class String : Object, ICharSequence
	{
		private readonly string value;

		public String(string value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return value;
		}
	}

	public class Exception : System.Exception
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class IllegalStateException : Exception
	{
		public IllegalStateException(string message) : base(message) { }
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; private set; }

		public override string ToString()
		{
			return AbsolutePath;
		}
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	/// <summary>
	/// Resource ids are fixed constants here, so there is nothing to update.
	/// </summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}
