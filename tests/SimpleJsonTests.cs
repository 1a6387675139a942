using System.Collections.Generic;
using SimpleJSON;
using Xunit;

public class SimpleJsonTests
{
    [Fact]
    public void DocumentIsReadAndWrittenBack()
    {
        JObject doc = JSONDecoder.Decode("{\"upload_session_id\": \"42a\", \"n\": [1, -2, 2.5e1, true, null]}");

        Assert.Equal("42a", (string)doc["upload_session_id"]);
        List<JObject> n = doc["n"].ArrayValue;
        Assert.Equal(1UL, n[0].ULongValue);
        Assert.Equal(-2L, n[1].LongValue);
        Assert.Equal(25.0, n[2].DoubleValue);
        Assert.True(n[3].BooleanValue);
        Assert.Equal(JObjectKind.Null, n[4].Kind);
        // Encoding drops all whitespace and keeps key order; 2.5e1 is written from its value, as
        // 25.
        Assert.Equal("{\"upload_session_id\":\"42a\",\"n\":[1,-2,25,true,null]}", JSONEncoder.Encode(doc));
    }

    [Fact]
    public void MalformedTextIsAParseError()
    {
        // A misspelt literal must end in ParseError, not in a partial document.
        Assert.Throws<ParseError>(() => JSONDecoder.Decode("{\"a\": tru}"));
    }
}
