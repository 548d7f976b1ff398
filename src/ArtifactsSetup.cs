/*
 * Maps each artifact kind to a config that holds its icon name. Each entry here uses the enum
 * member's own name as its icon string.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArtifactsSetup {
    /// <summary>
    /// Holds seven entries. Reading a kind that is not listed through the indexer throws
    /// KeyNotFoundException. TryGetValue avoids that for optional lookups.
    /// </summary>
    public static Dictionary<ArtifactKind, ArtifactsConfig> Artifacts = new Dictionary<ArtifactKind, ArtifactsConfig>() {
        {ArtifactKind.UnlockerRuby, 
            new ArtifactsConfig{
                Icon = "UnlockerRuby"
            } 
        },
        {ArtifactKind.Crown,
            new ArtifactsConfig{
                Icon = "Crown"
            }
        },
        {ArtifactKind.DeadlyRuby,
            new ArtifactsConfig{
                Icon = "DeadlyRuby"
            } 
        },
        {ArtifactKind.Ring,
            new ArtifactsConfig{
                Icon = "Ring"
            } 
        },
        {ArtifactKind.Ruby,
            new ArtifactsConfig{
                Icon = "Ruby"
            } 
        },
        {ArtifactKind.RubyRing,
            new ArtifactsConfig{
                Icon = "RubyRing"
            } 
        },
        {ArtifactKind.UltimateRuby,
            new ArtifactsConfig{
                Icon = "UltimateRuby"
            } 
        }
    };
}

public class ArtifactsConfig {
    public string Icon;
}
