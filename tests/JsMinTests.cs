/*
 * Checks JsMin.Minify against pairs of input and expected output. The cases cover comments, runs
 * of whitespace, adjacent plus or minus signs, string and regex literals with comment-like or
 * class contents, and line breaks that must or must not survive.
 */
using Beltetor.Scriptagility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class JsMinTests
    {
        [Theory]
        [InlineData("a = 1; // note\nb = 2; /* block */ c = 3;", "a=1;b=2;c=3;")]
        [InlineData("var  a\t=  b ;", "var a=b;")]
        [InlineData("x = a + +b - -c;", "x=a+ +b- -c;")]
        [InlineData("s = ' a  //b ' + \"/* c */\";", "s=' a  //b '+\"/* c */\";")]
        [InlineData("r = /[/] +\\/ x/g.test(y);", "r=/[/] +\\/ x/g.test(y);")]
        [InlineData("f(a,\n  b);\n\n{\n x()\n}", "f(a,b);{x()}")]
        [InlineData("a = b\nc = d\nreturn /* x\n */ e", "a=b\nc=d\nreturn\ne")]
        public void Minify_KeepsOnlyTheWhitespaceTokensNeed(string input, string expected)
        {
            Assert.Equal(expected, new JsMin().Minify(input));
        }
    }
}
