/*
 * Attribute whose constructor takes a ShellConfig but keeps nothing from it.
 */
using System;
using ZalraLix;

sealed class ConfigKeyAttribute : Attribute {
    internal ConfigKeyAttribute(ShellConfig config) {
    }
}
