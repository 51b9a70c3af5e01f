// Stand-in for FullSerializer (FullSerializer.fsDataType): the kind of a JSON value.
namespace FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
