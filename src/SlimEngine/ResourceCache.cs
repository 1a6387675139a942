/*
 * Maps file names to resources without regard to case, because every key is lowercased before it
 * is stored or looked up; "A.png" and "a.png" share one entry.
 */
using System;
using System.Collections.Generic;

namespace SlimEngine
{
    /// <summary>
    /// This is a very simple class for disposable resource caches.
    /// </summary>
    /// <typeparam name="ResourceType"></typeparam>
    public class ResourceCache<ResourceType> where ResourceType : Resource
    {
        Dictionary<string, ResourceType> dictionary = new Dictionary<string, ResourceType>();

        public bool Exists(string filename)
        {
            return dictionary.ContainsKey(filename.ToLower());
        }
        
        public void Add(string filename, ResourceType resource)
        {
            // Replaces any existing entry under that name instead of throwing; the replaced
            // resource is not disposed here.
            dictionary[filename.ToLower()]=resource;
        }

        public ResourceType Get(string filename)
        {
            // Throws KeyNotFoundException for a name never added, so check Exists first.
            return dictionary[filename.ToLower()];
        }
    }
}
