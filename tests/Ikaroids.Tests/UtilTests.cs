/*
 * Checks Util's segment tests: IsPointOnLine on a vertical segment, on a diagonal and at a
 * segment's start, and IsPointNearLine against a distance limit.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace Ikaroids
{
    public class UtilTests
    {
        [Fact]
        public void aPointOnAVerticalSegmentOrAtItsStartIsOnIt()
        {
            Assert.True(Util.IsPointOnLine(new Vector2(5, 0), new Vector2(5, 10), new Vector2(5, 4)));
            Assert.True(Util.IsPointOnLine(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 0)));
            // (0, 5) does not lie on y = x.
            Assert.False(Util.IsPointOnLine(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 5)));
        }

        [Fact]
        public void aPointIsNearASegmentByItsDistanceFromIt()
        {
            // The point is 0.5 from the vertical line x = 5, which is within 1.
            Assert.True(Util.IsPointNearLine(new Vector2(5, 0), new Vector2(5, 10), new Vector2(5.5f, 4), 1));
            // Distance from y = x is |x − y| / √2. For (0.01, 0.02) that is about 0.007, under
            // 0.1. For (2, 5) it is about 2.12, over 1.
            Assert.True(Util.IsPointNearLine(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0.01f, 0.02f), 0.1));
            Assert.False(Util.IsPointNearLine(new Vector2(0, 0), new Vector2(10, 10), new Vector2(2, 5), 1));
        }
    }
}
