/*
 * Defines records that follow the raksha read/write contract. Write puts out each field under a
 * numeric key, and ReadKey switches on that key and must call Skip for any key it does not handle,
 * or the rest of the input would be misread. Sample covers every scalar and array kind; NameOnly
 * and CountOnly both read key 1, as a string and an int. In the Shape family, Write calls
 * base.Write first, and Circle hands the keys it does not know to Shape. UnitsDb and BuildingsDb
 * are empty databases for the lookup tests.
 */
using raksha;

namespace Raksha.Tests
{
	public class Sample : RakshaItem
	{
		public string name = "";
		public int count;
		public int delta;
		public long big;
		public float ratio;
		public bool on;
		public Sample child;
		public int[] ids;
		public string[] tags;
		public float[] weights;
		public Sample[] kids;

		/// <summary>
		/// Each key and reading method must match what Write uses for that field, such as ReadIntZ
		/// with WriteZ for key 3.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: name = _input.ReadString(); break;
				case 2: count = _input.ReadInt(); break;
				case 3: delta = _input.ReadIntZ(); break;
				case 4: big = _input.ReadLong(); break;
				case 5: ratio = _input.ReadFloat(); break;
				case 6: on = _input.ReadBool(); break;
				case 7: child = (Sample)_input.ReadObject(typeof(Sample)); break;
				case 8: ids = _input.ReadIntsZ(); break;
				case 9: tags = _input.ReadStrings(); break;
				case 10: weights = _input.ReadFloats(); break;
				case 11: kids = (Sample[])_input.ReadObjects(typeof(Sample)); break;
				// Skipping unknown keys is what lets newer data be read by this record.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Scalars equal to their default are not written, so on reading they keep their
			// initial value, and name stays "".
			if (!string.IsNullOrEmpty(name)) _output.Write(1, name);
			if (count != 0) _output.Write(2, count);
			if (delta != 0) _output.WriteZ(3, delta);
			if (big != 0) _output.Write(4, big);
			if (ratio != 0) _output.Write(5, ratio);
			if (on) _output.Write(6, on);
			if (child != null) _output.Write(7, child);
			// Array fields are handed to the output every time, with no default check here.
			_output.WriteZ(8, ids);
			_output.Write(9, tags);
			_output.Write(10, weights);
			_output.Write(11, kids);
		}
	}

	/// <summary>Reads only the name of a Sample.</summary>
	public class NameOnly : RakshaItem
	{
		public string name = "";

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Any key other than 1 is skipped.
			if (_key == 1) name = _input.ReadString(); else _input.Skip();
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, name);
		}
	}

	/// <summary>Reads field 1 as a number.</summary>
	public class CountOnly : RakshaItem
	{
		public int count;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Key 1 is read as an int, even when the data holds a string there.
			if (_key == 1) count = _input.ReadInt(); else _input.Skip();
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, count);
		}
	}

	public abstract class Shape : DerivedRakshaItem
	{
		public int size;

		/// <summary>
		/// Passed to ReadObjects in Drawing, so each element is built through the base class's
		/// Create.
		/// </summary>
		public static Shape ReadAndCreate(ProtoInput _input)
		{
			return Create<Shape>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_key == 2) size = _input.ReadInt(); else _input.Skip();
		}

		public override void Write(ProtoOutput _output)
		{
			// DerivedRakshaItem's own output comes before size under key 2.
			base.Write(_output);
			_output.Write(2, size);
		}
	}

	public class Square : Shape
	{
	}

	public class Circle : Shape
	{
		public float radius;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Keys other than 3 go to Shape.ReadKey, which reads key 2 and skips the rest.
			if (_key == 3) radius = _input.ReadFloat(); else base.ReadKey(_key, _input);
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			_output.Write(3, radius);
		}
	}

	public class Drawing : RakshaItem
	{
		public Shape[] shapes;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Shape.ReadAndCreate builds each element, so the array can hold Squares and Circles
			// alike.
			if (_key == 1) shapes = (Shape[])_input.ReadObjects(typeof(Shape), Shape.ReadAndCreate); else _input.Skip();
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, shapes);
		}
	}

	/// <summary>
	/// Registered on a root in the table tests; BuildingsDb is never registered there, so lookups
	/// for it miss.
	/// </summary>
	public class UnitsDb : RakshaDatabase
	{
	}

	public class BuildingsDb : RakshaDatabase
	{
	}
}
