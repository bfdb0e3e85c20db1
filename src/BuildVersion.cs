/*
 * Stores a three-part version number, parses it from dotted text and prints it back the same way.
 * Versions compare field by field: Major decides first, then Minor, then Iteration. Equality, the
 * ordering operators and the hash all use the same three fields.
 */
using System;

public struct BuildVersion {
	public int Major;
	public int Minor;
	public int Iteration;

	public BuildVersion(int major, int minor, int iteration) {
		Major = major;
		Minor = minor;
		Iteration = iteration;
	}

	/// <summary>
	/// Returns 0.0.0 for null or empty text, or when the text does not split into exactly three
	/// parts. A part that fails to parse stays 0, so "1.x.3" gives 1.0.3 and "1.2" gives 0.0.0.
	/// </summary>
	public static BuildVersion FromString(string value) {
		int maj = 0;
		int min = 0;
		int iter = 0;
		if (!String.IsNullOrEmpty(value)) {
			var parts = value.Split('.');
			if (parts.Length == 3) {
				int.TryParse(parts[0], out maj);
				int.TryParse(parts[1], out min);
				int.TryParse(parts[2], out iter);
			}
		}
		return new BuildVersion(maj, min, iter);
	}

	public override string ToString() {
		return Major + "." + Minor + "." + Iteration;
	}

	#region <, >

	public static bool operator ==(BuildVersion a, BuildVersion b) {
		return a.Equals(b);
	}

	public static bool operator !=(BuildVersion a, BuildVersion b) {
		return !a.Equals(b);
	}

	/// <summary>
	/// Each later field is checked only when all earlier fields are equal, so 1.9.9 &lt; 2.0.0 is
	/// true.
	/// </summary>
	public static bool operator <(BuildVersion a, BuildVersion b) {
		if (a.Major < b.Major) {
			return true;
		}
		if (b.Major < a.Major) {
			return false;
		}
		if (a.Minor < b.Minor) {
			return true;
		}
		if (b.Minor < a.Minor) {
			return false;
		}
		return a.Iteration < b.Iteration;
	}

	public static bool operator >(BuildVersion a, BuildVersion b) {
		if (a.Major > b.Major) {
			return true;
		}
		if (b.Major > a.Major) {
			return false;
		}
		if (a.Minor > b.Minor) {
			return true;
		}
		if (b.Minor > a.Minor) {
			return false;
		}
		return a.Iteration > b.Iteration;
	}

	/// <summary>
	/// Ties on Major and Minor fall through to Iteration with &lt;=, so 1.2.3 &lt;= 1.2.3 is true.
	/// </summary>
	public static bool operator <=(BuildVersion a, BuildVersion b) {
		if (a.Major < b.Major) {
			return true;
		}
		if (b.Major < a.Major) {
			return false;
		}
		if (a.Minor < b.Minor) {
			return true;
		}
		if (b.Minor < a.Minor) {
			return false;
		}
		return a.Iteration <= b.Iteration;
	}

	public static bool operator >=(BuildVersion a, BuildVersion b) {
		if (a.Major > b.Major) {
			return true;
		}
		if (b.Major > a.Major) {
			return false;
		}
		if (a.Minor > b.Minor) {
			return true;
		}
		if (b.Minor > a.Minor) {
			return false;
		}
		return a.Iteration >= b.Iteration;
	}

	public override bool Equals(object obj) {
		return obj is BuildVersion && this.Equals((BuildVersion)obj);
	}

	public bool Equals(BuildVersion other) {
		return this.Major == other.Major && this.Minor == other.Minor && this.Iteration == other.Iteration;
	}

	public override int GetHashCode() {
		// unchecked lets the multiplication by 397 wrap around on overflow instead of throwing.
		unchecked {
			int hashCode = this.Major;
			hashCode = (hashCode * 397) ^ this.Minor;
			hashCode = (hashCode * 397) ^ this.Iteration;
			return hashCode;
		}
	}

	#endregion
}
