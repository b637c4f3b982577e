#!/bin/sh
# Stand-in for SoldeVio's exec_ruby.bat (Windows batch) on Linux: runs the script with the
# given interpreter in this console and returns its exit code.
# exec_ruby.bat RUBY SCRIPT [ARGS...]
"$@"
rc=$?
echo "exit code: $rc"
exit $rc
