/*
 * Lists the kinds of value a parsed JSON node can hold.
 */
using System;

namespace Boomlagoon.JSON {
	public enum JSONValueType {
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
