/*
 * Singleton lookup of particle systems by name in a static dictionary, which is created empty on
 * first use of the class.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Utilities;
using System.Xml.Schema;

namespace ZalraLix.Factories
{
    public sealed class ParticleSystemFactory : SingletonBase<ParticleSystemFactory>
    {
        public IParticleSystem CreateParticleSystem(string psName)
        {
            // Returns the stored instance itself, not a new one, or null for an unknown name. A
            // null name makes ContainsKey throw.
            if (_particleSystemsMap.ContainsKey(psName))
                return _particleSystemsMap[psName];
            else
                return null;
        }

        static ParticleSystemFactory()
        {
            _particleSystemsMap = new Dictionary<string, IParticleSystem>();
        }

        static IDictionary<string, IParticleSystem> _particleSystemsMap;
    }
}
