namespace FullSerializer {
    /// <summary>
    /// OptIn is listed first, so it is 0 and is what an unset field of this type holds, not
    /// Default. Adding a member above OptIn would change that default.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Fields and properties must be marked
        /// with the [fsSerializable], [fsProperty], or [fsObject] attributes in order to be serialized.
        /// </summary>
        OptIn,

        /// <summary>
        /// Public fields and properties are serialized, unless they are marked with [fsIgnore].
        ///  Nonpublic fields and properties must be marked with the [fsSerializable], [fsProperty], or
        /// [fsObject] attributes in order to be serialized.
        /// </summary>
        OptOut,

        /// <summary>
        /// Only public fields are serialized with opt-out semantics, which will serialize public
        /// auto-properties. The behaviour OptOut is different as it serializes both properties
        /// and fields.
        /// </summary>
        Default
    }
}
