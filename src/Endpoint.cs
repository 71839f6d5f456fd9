/*
 * Holds a server endpoint's name, host, path and HTTPS flag as serializable public fields. Each
 * setter returns the same instance, so several changes can be chained in one expression, and
 * ToString lists all four values.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Endpoint
{
    [SerializeField]
    public string Name;

    [SerializeField]
    public string Host;
    
    [SerializeField]
    public string Path;

    [SerializeField]
    public bool UseHTTPS;

    public Endpoint(string name, string host, string path, bool useHTTPS)
    {
        Name = name;
        Host = host;
        Path = path;
        UseHTTPS = useHTTPS;
    }

    public Endpoint SetName(string name)
    {
        Name = name;
        return this;
    }

    public Endpoint SetHost(string host)
    {
        Host = host;
        return this;
    }

    public Endpoint SetPath(string path)
    {
        Path = path;
        return this;
    }

    public Endpoint SetUseHTTPS(bool useHTTPS)
    {
        UseHTTPS = useHTTPS;
        return this;
    }

    public override string ToString()
    {
        return string.Format("Endpoint[Name={0}, Host={1}, Path={2}, UseHTTPS={3}]", Name, Host, Path, UseHTTPS);
    }
}
