/*
 * A locked, active module with order 18 that yields three module specifications with 1, 6 and 18
 * channels. Each specification has its matching billboard type and a decoded name.
 */
using System.Collections.Generic;
using ZalraLix.Export;

sealed class ModuleSpecificationCatalog : ModuleBase {
	public ModuleSpecificationCatalog() {
		SetLocked(true);
		isActive = true;
	}

	#region Overrides of ModuleBase

	public override int GetOrder() {
		return 18;
	}

	/// <summary>
	/// Runs as an iterator, so each enumeration creates new specification objects.
	/// </summary>
	public override IEnumerable<ModuleSpecification> GetModuleSpecifications() {
		var first = new ModuleSpecification();
		first.Name = ResourceStrings.DecodeString(-412319065);
		first.NrChannels = 1;
		first.BillboardType = BoxbillboardEnum.Fsrx1;
		yield return first;

		var second = new ModuleSpecification();
		second.Name = ResourceStrings.DecodeString(-412319045);
		second.NrChannels = 6;
		second.BillboardType = BoxbillboardEnum.Fsrx6;
		yield return second;

		var third = new ModuleSpecification();
		third.Name = ResourceStrings.DecodeString(-412316337);
		third.NrChannels = 18;
		third.BillboardType = BoxbillboardEnum.Fsrx18;
		yield return third;
	}

	#endregion
}
