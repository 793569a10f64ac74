/*
 * Signals that the input cannot fit into a single compressed output file.
 */
using System;

public class InputTooLargeException : Exception
{
    public InputTooLargeException()
        : base("The compression ratio is not high enough to fit the input in a single compressed file.")
    { }
}
