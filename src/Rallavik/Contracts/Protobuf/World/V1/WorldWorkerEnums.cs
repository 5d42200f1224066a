/*
 * Declares four protobuf enums that tag world entities, world objects and terrain cells, and that
 * report why a territory mutation was refused. Each member carries its protobuf value name through
 * OriginalName, which Google.Protobuf reflection and JSON formatting use instead of the C# name.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Rallavik.Contracts.Protobuf.World.V1 {

  #region Enums
  /// <summary>
  /// Envelope discriminator for world entities.
  /// </summary>
  public enum EntityKind {
    /// <summary>
    /// Zero is the proto3 default, so an unset kind field reads back as Unspecified rather than as
    /// Player.
    /// </summary>
    [pbr::OriginalName("ENTITY_KIND_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("ENTITY_KIND_PLAYER")] Player = 1,
    [pbr::OriginalName("ENTITY_KIND_ENEMY")] Enemy = 2,
    [pbr::OriginalName("ENTITY_KIND_WORKER")] Worker = 3,
  }

  /// <summary>
  /// Envelope discriminator for world objects.
  /// </summary>
  public enum ObjectKind {
    /// <summary>
    /// Only the numbers go on the binary wire, so renumbering a member changes how existing
    /// messages decode.
    /// </summary>
    [pbr::OriginalName("OBJECT_KIND_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("OBJECT_KIND_FLAG")] Flag = 1,
    [pbr::OriginalName("OBJECT_KIND_RESOURCE_NODE")] ResourceNode = 2,
    [pbr::OriginalName("OBJECT_KIND_DEPLOYABLE")] Deployable = 3,
    [pbr::OriginalName("OBJECT_KIND_GROUND_ITEM")] GroundItem = 4,
  }

  /// <summary>
  /// Envelope discriminator for terrain cells.
  /// </summary>
  public enum TerrainSurface {
    [pbr::OriginalName("TERRAIN_SURFACE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("TERRAIN_SURFACE_LAND")] Land = 1,
    [pbr::OriginalName("TERRAIN_SURFACE_WATER")] Water = 2,
    [pbr::OriginalName("TERRAIN_SURFACE_BRIDGE")] Bridge = 3,
  }

  /// <summary>
  /// Machine-readable rejection vocabulary for territory mutations.
  /// </summary>
  public enum TerritoryMutationRejectCode {
    /// <summary>
    /// A receiver sees Unspecified when the sender set no code, so it names no particular
    /// rejection.
    /// </summary>
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_OVERLAP")] Overlap = 1,
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_RESERVATION_CONFLICT")] ReservationConflict = 2,
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_STALE_AUTHORITY")] StaleAuthority = 3,
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_INVALID_GEOMETRY")] InvalidGeometry = 4,
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_TERRAIN_UNAVAILABLE")] TerrainUnavailable = 5,
    /// <summary>
    /// A number outside these members still parses and is kept as a raw integer cast to this enum.
    /// </summary>
    [pbr::OriginalName("TERRITORY_MUTATION_REJECT_CODE_INVALID_SURFACE")] InvalidSurface = 6,
  }

  #endregion

}

#endregion Designer generated code
