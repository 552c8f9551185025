// The show's score signal, global like its listener TShowScoreBarView and the score signals beside it.
using strange.extensions.signal.impl;

public class TShowSendScoreSignal : Signal<int> { }
