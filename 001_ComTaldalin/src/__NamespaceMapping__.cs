internal delegate void _JniMarshal_PPF_V (nint jnienv, nint klass, float p0);
internal delegate void _JniMarshal_PPII_V (nint jnienv, nint klass, int p0, int p1);
internal delegate void _JniMarshal_PPIL_V (nint jnienv, nint klass, int p0, nint p1);
internal delegate void _JniMarshal_PPIZ_V (nint jnienv, nint klass, int p0, bool p1);
internal delegate void _JniMarshal_PPI_V (nint jnienv, nint klass, int p0);
internal delegate bool _JniMarshal_PPI_Z (nint jnienv, nint klass, int p0);
internal delegate void _JniMarshal_PPJ_V (nint jnienv, nint klass, long p0);
internal delegate void _JniMarshal_PPLII_V (nint jnienv, nint klass, nint p0, int p1, int p2);
internal delegate void _JniMarshal_PPLI_V (nint jnienv, nint klass, nint p0, int p1);
internal delegate void _JniMarshal_PPLLI_V (nint jnienv, nint klass, nint p0, nint p1, int p2);
internal delegate void _JniMarshal_PPLLLI_V (nint jnienv, nint klass, nint p0, nint p1, nint p2, int p3);
internal delegate bool _JniMarshal_PPLLLI_Z (nint jnienv, nint klass, nint p0, nint p1, nint p2, int p3);
internal delegate void _JniMarshal_PPLLLJL_V (nint jnienv, nint klass, nint p0, nint p1, nint p2, long p3, nint p4);
internal delegate void _JniMarshal_PPLLLL_V (nint jnienv, nint klass, nint p0, nint p1, nint p2, nint p3);
internal delegate bool _JniMarshal_PPLLL_Z (nint jnienv, nint klass, nint p0, nint p1, nint p2);
internal delegate void _JniMarshal_PPLLZZI_V (nint jnienv, nint klass, nint p0, nint p1, bool p2, bool p3, int p4);
internal delegate void _JniMarshal_PPLL_V (nint jnienv, nint klass, nint p0, nint p1);
internal delegate void _JniMarshal_PPL_V (nint jnienv, nint klass, nint p0);
internal delegate bool _JniMarshal_PPL_Z (nint jnienv, nint klass, nint p0);
internal delegate void _JniMarshal_PPZ_V (nint jnienv, nint klass, bool p0);
/// <summary>
/// A return of L is a local JNI reference handed back as nint, so the caller owns it and the
/// delegate hands over no managed object.
/// </summary>
internal delegate int _JniMarshal_PP_I (nint jnienv, nint klass);
internal delegate long _JniMarshal_PP_J (nint jnienv, nint klass);
internal delegate nint _JniMarshal_PP_L (nint jnienv, nint klass);
internal delegate void _JniMarshal_PP_V (nint jnienv, nint klass);
internal delegate bool _JniMarshal_PP_Z (nint jnienv, nint klass);
