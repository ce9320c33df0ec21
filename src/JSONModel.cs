/*
 * Converts objects to and from pretty-printed JSON through one shared FullSerializer instance;
 * AssertSuccessWithoutWarnings turns any serializer failure or warning into an exception.
 */
using FullSerializer;

public class JsonModel {
    private static readonly fsSerializer _serializer = new fsSerializer();

    public static string Dumps(object value, bool stripMetadata = false) {
        fsData data;
        _serializer.TrySerialize(value, out data).AssertSuccessWithoutWarnings();
        
        if(stripMetadata) {
            fsSerializer.StripDeserializationMetadata(ref data);
        }

        return fsJsonPrinter.PrettyJson(data);
    }

    public static T Loads<T>(string state) where T:class {
        fsData data = fsJsonParser.Parse(state);

        T deserialized = null;
        _serializer.TryDeserialize(data, ref deserialized).AssertSuccessWithoutWarnings();
        return deserialized;
    }
}
