#!/bin/sh
# Stand-in for the FireOne export helper program that JetDBViaHelper starts (GlobalSettings.
# GetBinaryFolderPath(); the build copies this script there under that name). The real helper
# replays the control file into the Jet database named on its first line
# (JetDBViaHelper.ExecCommands); there is no Jet engine here, so this one only reads the control
# file as the helper does and reports as it would: exit code 0 when every line could be replayed,
# otherwise non-zero (2 no control file given, 3 control file unreadable or empty, 4 database file
# missing, 5 a line the helper would refuse). The database file is left as it is.
[ $# -eq 1 ] || exit 2
[ -r "$1" ] || exit 3
exec awk '
NR == 1 {
    if ($0 == "" || (getline probe < $0) < 0) exit 4
    close($0)
    next
}
$0 == "" { next }
/^enq:/ { next }
/^ins:/ {
    rest = substr($0, 5)
    colon = index(rest, ":")
    if (colon < 2) exit 5
    n = split(substr(rest, colon + 1), values, / &fwsimdelim; /)
    if (n == 0 || n % 2 != 0) exit 5
    for (i = 1; i <= n; i++) {
        if (i % 2 == 1 && values[i] !~ /^s:/) exit 5
        if (values[i] !~ /^s:/ && values[i] !~ /^i:-?[0-9]+$/ && values[i] !~ /^f:-?[0-9.,]+([eE][-+]?[0-9]+)?$/) exit 5
    }
    next
}
{ exit 5 }
END { if (NR == 0) exit 3 }
' "$1"
