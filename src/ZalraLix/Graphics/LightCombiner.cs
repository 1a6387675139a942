/*
 * Gathers the lights for a frame: each particle system's light info, plus every other object that
 * is an ILightEmitter with positive brightness. It then multiplies each brightness by a global
 * factor and drops lights that come out at zero. The same list instance is cleared and returned on
 * each call, so a caller must finish with it before calling again.
 */
using System.Collections.Generic;
using ZalraLix;
using SlimDX;
using ZalraLix.Graphics;

namespace ZalraLix.Graphics
{
    public class LightCombiner
    {
        List<LightInfo> resultList = new List<LightInfo>(128);
        float GlobalLightFactor = 5.5f;

        public IList<LightInfo> Process(IList<VSParticleSystem> particleSystems, IList<IMortalGraphicsObject> otherObjects)
        {
            resultList.Clear();
            foreach (VSParticleSystem system in particleSystems)
            {
                resultList.Add(system.LightInfo);
            }

            ILightEmitter emitter;
            foreach (IMortalGraphicsObject other in otherObjects)
            {
                emitter = other as ILightEmitter;
                if (emitter != null)
                {
                    if (emitter.Brightness > 0f)
                    {
                        resultList.Add(new LightInfo(emitter.Position, emitter.Color, emitter.Brightness));
                    }
                }
            }

            // Walks backwards so RemoveAt does not shift entries not yet visited; the scaled value
            // is stored back through the indexer.
            for (int i = resultList.Count - 1; i >= 0; i--)
            {
                LightInfo info = resultList[i];
                info.Brightness *= GlobalLightFactor;
                if (info.Brightness == 0f)
                {
                    resultList.RemoveAt(i);
                }
                else
                {
                    resultList[i] = info;
                }
            }

            return resultList;
        }
    }
}
