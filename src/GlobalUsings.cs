// DataComposition is named bare by files whose namespaces do not import solnerex.core.data.composition.
global using DataComposition = solnerex.core.data.composition.DataComposition;
