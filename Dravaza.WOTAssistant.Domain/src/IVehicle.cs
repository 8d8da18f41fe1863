/*
 * Describes a vehicle: its level, internal and localized names, nation, and the addresses of its
 * flag and picture images.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public interface IVehicle
    {
        int Level { get; set; }
        string Name { get; set; }
        string LocalizedName { get; set; }
        string Nation { get; set; }
        Uri NationFlagUri { get; set; }
        Uri VehicleImageUri { get; set; }
    }
}
