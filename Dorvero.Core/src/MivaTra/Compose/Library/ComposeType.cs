/*
 * Holds six action prefix strings, each six characters long, matching the literal actions
 * LogicCompose compares Header.Action against.
 */
using System;

namespace Dorvero.Core.MivaTra.Compose.Library
{
    public static class ComposeType
    {
        public static String Enq = "/enq?=";
        public static String Form = "/form=";
        public static String Help = "/help=";
        public static String Get = "/get =";
        public static String Put = "/put =";
        public static String Xls = "/xls?=";
    }
}
