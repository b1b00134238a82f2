// In this part a bare ValueOption (ValueOption.Map, .Bind ...) means FSharp.Core's module;
// FSUtils.ValueOption (ofList, ofArray2D ...) is always written qualified. The alias keeps
// files that import both namespaces from finding the name ambiguous.
global using ValueOption = Microsoft.FSharp.Core.ValueOption;
