// Stand-in for the Android host (Mono.Android): Android.Graphics, Android.Text,
// Android.Preferences, Android.Net and Android.Telephony as the app uses them.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android.Graphics
{
	public struct Color
	{
		private readonly int argb;

		private Color(int argb)
		{
			this.argb = argb;
		}

		public static readonly Color Black = new Color(unchecked((int)0xFF000000));
		public static readonly Color DarkGray = new Color(unchecked((int)0xFF444444));
		public static readonly Color Gray = new Color(unchecked((int)0xFF888888));
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
		FilterBitmap = 2,
		Dither = 4,
		UnderlineText = 8,
		StrikeThruText = 16,
		FakeBoldText = 32,
		LinearText = 64,
		SubpixelText = 128,
		DevKernText = 256,
	}

	public class Typeface : Java.Lang.Object
	{
		private Typeface() { }

		public static readonly Typeface Default = new Typeface();
	}

	public class Rect : Java.Lang.Object
	{
	}
}

namespace Android.Text
{
	public interface IEditable : Java.Lang.ICharSequence
	{
	}

	public interface ISpanned : Java.Lang.ICharSequence
	{
	}

	internal class Editable : Java.Lang.Object, IEditable
	{
		private readonly string text;

		public Editable(string text) { this.text = text; }

		public override string ToString() { return text; }
	}

	internal class SpannedString : Java.Lang.Object, ISpanned
	{
		private readonly string text;

		public SpannedString(string text) { this.text = text; }

		public override string ToString() { return text; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
		{
			Text = text;
			Start = start;
			BeforeCount = beforeCount;
			AfterCount = afterCount;
		}

		public IEnumerable<char> Text { get; private set; }
		public int Start { get; private set; }
		public int BeforeCount { get; private set; }
		public int AfterCount { get; private set; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable)
		{
			Editable = editable;
		}

		public IEditable Editable { get; private set; }
	}

	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		ClassDatetime = 4,
		NumberVariationPassword = 16,
		TextVariationEmailAddress = 32,
		TextVariationPersonName = 96,
		TextVariationPassword = 128,
		TextVariationVisiblePassword = 144,
		TextFlagCapCharacters = 4096,
	}

	/// <summary>HTML to styled text: here the text without its markup, paragraphs and breaks as new lines.</summary>
	public static class Html
	{
		public static ISpanned FromHtml(string source)
		{
			var text = source ?? "";
			text = Regex.Replace(text, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</?(p|div|h[1-6]|li|ul|ol|tr|table)(\s[^>]*)?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]+>", "");
			text = WebUtility.HtmlDecode(text);
			text = Regex.Replace(text, @" *\n[ \n]*", "\n").Trim();
			return new SpannedString(text);
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		/// <summary>The app's default preferences: preferences.json in the files folder.</summary>
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return SharedPreferences.Open("preferences.json");
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		private readonly string text;

		private Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		/// <summary>Percent-encodes the UTF-8 bytes of all but letters, digits and _-!.~'()*.</summary>
		public static string Encode(string s)
		{
			if (s == null)
				return null;
			var encoded = new System.Text.StringBuilder();
			foreach (var b in System.Text.Encoding.UTF8.GetBytes(s))
				encoded.Append(char.IsAsciiLetterOrDigit((char)b) || "_-!.~'()*".IndexOf((char)b) >= 0 ? ((char)b).ToString() : "%" + b.ToString("X2"));
			return encoded.ToString();
		}

		public override string ToString()
		{
			return text;
		}
	}

	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		Ethernet = 9,
	}

	public class NetworkInfo : Java.Lang.Object
	{
		/// <summary>
		/// These values are fixed, so the app always sees a Wi-Fi connection whatever the machine's
		/// network state, unlike Android, which reports the actual network.
		/// </summary>
		public bool IsConnected { get { return true; } }
		public ConnectivityType Type { get { return ConnectivityType.Wifi; } }
	}

	/// <summary>The device is connected (its network is the machine's own).</summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo { get { return new NetworkInfo(); } }
	}
}

namespace Android.Telephony
{
	/// <summary>The app imports this namespace but reads nothing from it.</summary>
	public class TelephonyManager : Java.Lang.Object
	{
	}
}
