/*
 * Tests how SvgReader.ImportSvg reads the profile groups of drill.svg into segments and arcs. They
 * check the element sequence and arc geometry, that a group drawn the other way round comes out
 * the same, conversion to inch with a vertical offset, and the error for a group that is missing.
 */
using System;
using System.Linq;
using DRATEREX.LordeVel.MiviNorReader.Profile;
using Xunit;

namespace DRATEREX.Tests.Reader
{
    public class SvgReaderTests
    {
        private static readonly string SvgFile = TestData.PathOf("job", "drill.svg");

        private static string Describe(ProfileElement element)
        {
            // Writes an element as its type and start and end points with up to two decimals, so
            // whole sequences compare as strings.
            return $"{element.GetType().Name} {element.StartPoint.X:0.##},{element.StartPoint.Y:0.##} {element.EndPoint.X:0.##},{element.EndPoint.Y:0.##}";
        }

        [Fact]
        public void ImportSvg_ReadsAbsoluteAndRelativeLinesAndArcs()
        {
            // With the closing element on the Y axis removed, five elements remain; the call at
            // 426 keeps it and gets six.
            var elements = new SvgReader().ImportSvg(SvgFile, "tool", removeClosingElementOnYAxis: true);

            Assert.Equal(new[]
            {
                "ProfileSegment 0,0 3,1.5",
                "ProfileSegment 3,1.5 4.25,2.5",
                "ProfileSegment 4.25,2.5 4.25,60",
                "ProfileArc 4.25,60 2.25,62",
                "ProfileSegment 2.25,62 0,62"
            }, elements.Select(Describe));

            var arc = (ProfileArc)elements[3];
            Assert.Equal(2, arc.Radius);
            // Centre 2.25,60 with radius 2 puts the start 4.25,60 at angle 0 and the end 2.25,62
            // at π/2.
            arc.GetParameters(out var center, out var startAngle, out var endAngle);
            Assert.Equal((2.25, 60.0), (Math.Round(center.X, 9), Math.Round(center.Y, 9)));
            Assert.Equal(0, startAngle, 9);
            Assert.Equal(Math.PI / 2, endAngle, 9);
        }

        [Fact]
        public void ImportSvg_TurnsAClockwiseProfileAround()
        {
            var tool = new SvgReader().ImportSvg(SvgFile, "tool", removeClosingElementOnYAxis: true);
            // The reversed group gives the same element sequence and the same arc sweep flag as
            // the tool group.
            var reversed = new SvgReader().ImportSvg(SvgFile, "reversed");

            Assert.Equal(tool.Select(Describe), reversed.Select(Describe));
            Assert.Equal(((ProfileArc)tool[3]).IsSweep, ((ProfileArc)reversed[3]).IsSweep);
        }

        [Fact]
        public void ImportSvg_ConvertsToInchAndOffsets()
        {
            // Unit 70 divides millimetres by 25.4, and the 1 mm offset is added to Y after that:
            // 60 / 25.4 + 1 ≈ 3.362.
            var elements = new SvgReader().ImportSvg(SvgFile, "tool", verticalOffsetMm: 1, unit: 70);

            Assert.Equal(6, elements.Count);
            Assert.Equal(60 / 25.4 + 1, elements[2].EndPoint.Y, 9);
            Assert.Equal(4.25 / 25.4, elements[2].EndPoint.X, 9);
        }

        [Fact]
        public void ImportSvg_FailsOnAMissingGroup()
        {
            // Asking for a group the SVG lacks throws with the group name in the message.
            var error = Assert.Throws<Exception>(() => new SvgReader().ImportSvg(SvgFile, "holder"));

            Assert.Equal("holder section not found in svg profile", error.Message);
        }
    }
}
