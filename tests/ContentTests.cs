/*
 * Checks the LZ11 decoder on each back-reference form and on data it refuses, and checks the
 * content list diff. The assembly attribute below turns off parallel runs for every test class,
 * since each Device sets process-wide environment variables, the console writer and Loader.INS.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ContentTests
{
    [Theory]
    // literals, then a 2-byte back-reference: length 6, displacement 3
    [InlineData("11 09 00 00 10 61 62 63 50 02", "abcabcabc")]
    // 3-byte form: length 0x11 + 3, displacement 2
    [InlineData("11 16 00 00 20 61 62 00 30 01", "ababababababababababab")]
    // 4-byte form: length 0x111 + 27, displacement 1
    [InlineData("11 2D 01 00 40 78 10 01 B0 00", null)]
    // a size of 0 in 24 bits: the 32-bit size follows
    [InlineData("11 00 00 00 05 00 00 00 00 68 65 6C 6C 6F", "hello")]
    public void LZ11DecompressesEachForm(string hex, string expected)
    {
        var input = new MemoryStream(Convert.FromHexString(hex.Replace(" ", "")));
        var output = new MemoryStream();

        new LZ11().Decompress(input, input.Length, output);

        // A null expectation stands for 301 x bytes, too long to write inline.
        Assert.Equal(expected ?? new string('x', 301), Encoding.ASCII.GetString(output.ToArray()));
    }

    [Fact]
    public void LZ11RefusesOtherData()
    {
        var input = new MemoryStream(new byte[] { 0x10, 1, 0, 0, 0, 0x41 });
        Assert.Throws<InvalidDataException>(() => new LZ11().Decompress(input, input.Length, new MemoryStream()));
    }

    [Fact]
    public void ContentListDiffFindsChangedNewAndRemovedLinks()
    {
        var local = LContentList.Create("a=1\nb=2\nc=4\n");
        var remote = LContentList.Create("a=1\nb=3\nd=5\n\nignored=6\n");

        // b changed its value and d is new. The blank line ends the list, so ignored=6 is never
        // read, and c exists only locally, which makes it the one link to remove.
        Assert.Equal(new[] { "b", "d" }, remote.GetNeedDownloadLinks(local).Select(l => l.Inculde));
        Assert.Equal(new[] { "c" }, remote.GetNeedRemoveLinks(local).Select(l => l.Inculde));
    }
}
