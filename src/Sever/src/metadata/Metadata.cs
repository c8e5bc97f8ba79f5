/*
 * Serializable room metadata with a name, password and size, read from room listings.
 */
using System;

[Serializable]
public class Metadata
{
    public string name;
    public string password;
    public int size;
}
