/*
 * Provides MacOSHelper methods with no behavior: each String method returns null whatever its
 * input, and the void methods do nothing. Callers must therefore handle null. MacOSHelperNative is
 * empty.
 */
using System;
using UnityEngine;

namespace DevToDev{

public class MacOSHelperNative {
}

public class MacOSHelper {
	public static String dtd_g() {
		return null;
	}
	public static String dtd_o() {
		return null;
	}
	public static String dtd_p() {
		return null;
	}
	public static String dtd_a() {
		return null;
	}
	public static String dtd_e() {
		return null;
	}
	public static String dtd_f() {
		return null;
	}
	public static String dtd_d() {
		return null;
	}
	public static void dtd_z() {
	}
	public static String dtd_i(String a) {
		return null;
	}
	public static void dtd_j(String a) {
	}
}
}
