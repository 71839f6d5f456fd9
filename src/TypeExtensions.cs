using System;

public static class TypeExtensions
{
    // NOTE: True for the type itself, a sub class or an implementation of it.
    public static bool IsTypeOrSubType(this Type type, Type other)
    {
        return other.IsAssignableFrom(type);
    }
}
