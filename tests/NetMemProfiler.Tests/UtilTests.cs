/*
 * Checks that removing a value through the IList interface of IntVector drops only its first
 * occurrence.
 */
using GaltaVan.Util;
using Xunit;

namespace GaltaVan.NetMemProfiler.Tests
{
	public class UtilTests
	{
		[Fact]
		public void IntVectorRemovesTheFirstOccurrence()
		{
			IntVector vector = new IntVector();
			foreach (int value in new[] { 1, 2, 3, 2 })
				vector.Add(value);

			((System.Collections.IList)vector).Remove(2);
			Assert.Equal(new[] { 1, 3, 2 }, new[] { vector[0], vector[1], vector[2] });
		}
	}
}
