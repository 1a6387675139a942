/*
 * Enumerates the available export ModuleSpecification entries through a single catalog method.
 */
using System.Collections.Generic;

internal interface IModuleCatalog
{
	IEnumerable<ZalraLix.Export.ModuleSpecification> GetAvailableModuleSpecifications();
}
