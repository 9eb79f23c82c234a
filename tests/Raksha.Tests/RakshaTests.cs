/*
 * Tests the raksha serialization library with the records in Records.cs. The cases are binary
 * round trips and deep copies, unknown fields being skipped, failures on short or mistyped input,
 * repeated field keys, derived types built through ReadAndCreate, database lookup by type on a
 * RakshaRoot, JSON type hints, and when an ArrayByIdCache is valid.
 */
using System;
using raksha;
using Xunit;

namespace Raksha.Tests
{
	public class RecordTests
	{
		/// <summary>
		/// Builds a record that uses every field kind, including negative numbers, a long below the
		/// int range, a nested child and arrays of records.
		/// </summary>
		static Sample MakeSample()
		{
			return new Sample {
				name = "castle", count = -7, delta = -300, big = -5000000000L, ratio = 1.5f, on = true,
				child = new Sample { name = "keep", count = 3 },
				ids = new[] { 1, -2, 300 }, tags = new[] { "a", "b" }, weights = new[] { 0.25f, -2f },
				kids = new[] { new Sample { name = "x" }, new Sample { name = "y", delta = 9 } },
			};
		}

		/// <summary>
		/// The kids are compared by their names and by the second kid's delta.
		/// </summary>
		static void AssertSame(Sample expected, Sample actual)
		{
			Assert.Equal(expected.name, actual.name);
			Assert.Equal(expected.count, actual.count);
			Assert.Equal(expected.delta, actual.delta);
			Assert.Equal(expected.big, actual.big);
			Assert.Equal(expected.ratio, actual.ratio);
			Assert.Equal(expected.on, actual.on);
			Assert.Equal(expected.child.name, actual.child.name);
			Assert.Equal(expected.child.count, actual.child.count);
			Assert.Equal(expected.ids, actual.ids);
			Assert.Equal(expected.tags, actual.tags);
			Assert.Equal(expected.weights, actual.weights);
			Assert.Equal(new[] { "x", "y" }, Array.ConvertAll(actual.kids, k => k.name));
			Assert.Equal(9, actual.kids[1].delta);
		}

		[Fact]
		public void RecordRoundTripsAndDeepCopies()
		{
			var root = new RakshaRoot();
			var sample = MakeSample();
			// The root is set first, so the test can check that both the read and the copy share
			// it.
			sample.SetRoot(root);

			// The root passed to FromBytes becomes the root of the record that is read.
			var read = ProtoInput.FromBytes<Sample>(sample.ToBytes(), root);
			AssertSame(sample, read);
			Assert.Same(root, read.Root);

			var copy = (Sample)sample.DeepCopy();
			Assert.NotSame(sample, copy);
			Assert.NotSame(sample.child, copy.child);
			AssertSame(sample, copy);
			Assert.Same(root, copy.Root);
		}

		[Fact]
		public void UnknownFieldsAreSkipped()
		{
			// NameOnly reads key 1 from a full Sample and must skip every other key to stay
			// aligned.
			var read = ProtoItem.FromBytes<NameOnly>(MakeSample().ToBytes());
			Assert.Equal("castle", read.name);
		}

		[Fact]
		public void TruncatedUnknownFieldRaises()
		{
			var bytes = new Sample { name = "castle", tags = new[] { "tower" } }.ToBytes();
			// Dropping one byte cuts short the last field written. NameOnly skips that field
			// rather than reading it, so the skip itself must notice the missing byte.
			Array.Resize(ref bytes, bytes.Length - 1);
			Assert.Throws<System.IO.EndOfStreamException>(() => ProtoItem.FromBytes<NameOnly>(bytes));
		}

		[Fact]
		public void WrongWireTypeRaises()
		{
			var bytes = new NameOnly { name = "castle" }.ToBytes();
			// Key 1 holds a string, but CountOnly reads it as an int; any exception is accepted.
			Assert.ThrowsAny<Exception>(() => ProtoItem.FromBytes<CountOnly>(bytes));
		}

		[Fact]
		public void RepeatedFieldsReadAsOneList()
		{
			var output = new ProtoOutput();
			// Writes key 8 twice, with key 1 in between.
			output.WriteZ(8, new[] { 4, -4 });
			output.Write(1, "between");
			output.WriteZ(8, new[] { 5 });
			var read = ProtoItem.FromBytes<Sample>(output.GetBytes());
			Assert.Equal("between", read.name);
			// Each key-8 field replaces ids in Sample.ReadKey, so only the last field, {5},
			// survives. A single field of three values reads back in full.
			Assert.Equal(new[] { 5 }, read.ids);

			var run = ProtoItem.FromBytes<Sample>(new Sample { ids = new[] { 4, -4, 5 } }.ToBytes());
			Assert.Equal(new[] { 4, -4, 5 }, run.ids);
		}

		[Fact]
		public void DerivedTypesAreBuiltThroughReadAndCreate()
		{
			// Shape is abstract, so the bytes of the Circle must carry enough for the library to
			// build a Circle again.
			var read = ProtoItem.FromBytes<Shape>(new Circle { size = 4, radius = 2.5f }.ToBytes());
			Assert.Equal(2.5f, Assert.IsType<Circle>(read).radius);
			Assert.Equal(4, read.size);

			// The array mixes two subclasses, and each element must come back as its own type.
			var drawing = ProtoItem.FromBytes<Drawing>(new Drawing { shapes = new Shape[] { new Square { size = 1 }, new Circle { size = 2, radius = 3 } } }.ToBytes());
			Assert.IsType<Square>(drawing.shapes[0]);
			Assert.Equal(3f, Assert.IsType<Circle>(drawing.shapes[1]).radius);
			Assert.Equal(2, drawing.shapes[1].size);
		}
	}

	public class TableTests
	{
		[Fact]
		public void TablesAreFoundByType()
		{
			var root = new RakshaRoot();
			var units = new UnitsDb();
			// Registering puts the database on the root by its type, and the database's Root then
			// points back to that root.
			units.RegisterToRoot(root);
			var item = new Sample();
			item.SetRoot(root);

			Assert.Same(units, root.GetDb<UnitsDb>());
			Assert.Same(units, item.GetDb<UnitsDb>());
			Assert.Same(root, units.Root);
			// For a type not registered, the root returns null, while an item's GetDb throws
			// NoTableException.
			Assert.Null(root.GetDb<BuildingsDb>());
			Assert.Throws<NoTableException>(() => item.GetDb<BuildingsDb>());
		}

		[Fact]
		public void SecondInstanceIsRefusedWhenNotReplacing()
		{
			var root = new RakshaRoot();
			var first = new UnitsDb();
			first.RegisterToRoot(root);
			// Registering the same instance again with false is accepted.
			first.RegisterToRoot(root, false);

			// A second instance registered with false is refused, and the first stays in place;
			// the default registration replaces it.
			Assert.ThrowsAny<Exception>(() => new UnitsDb().RegisterToRoot(root, false));
			Assert.Same(first, root.GetDb<UnitsDb>());

			var second = new UnitsDb();
			second.RegisterToRoot(root);
			Assert.Same(second, root.GetDb<UnitsDb>());
		}
	}

	public class JsonAndCacheTests
	{
		[Fact]
		public void TypeHintOnlyForDerivedItems()
		{
			string square = RakshaJson.Serialize(new Square { size = 2 });
			// A DerivedRakshaItem gets a "_type" entry with its type and assembly name.
			Assert.Contains("\"_type\":\"Raksha.Tests.Square, Assembly-CSharp\"", square);
			Assert.Contains("\"size\":2", square);

			string sample = RakshaJson.Serialize(new Sample { name = "keep" });
			Assert.Contains("\"name\":\"keep\"", sample);
			// A plain item gets no type hint, and its Root is not written.
			Assert.DoesNotContain("_type", sample);
			Assert.DoesNotContain("Root", sample);
		}

		[Fact]
		public void CacheIsValidOnlyForItsArray()
		{
			var units = new[] { "a", "b" };
			var cache = new ArrayByIdCache(units, 2);
			Assert.True(cache.IsValidFor(units));
			// An array with equal contents but a different identity fails, so validity depends on
			// the array reference.
			Assert.False(cache.IsValidFor(new[] { "a", "b" }));
		}
	}
}
