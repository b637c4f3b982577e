#!/bin/sh
# Stand-in for SoldeVio's exec_ruby.bat (Windows batch) on Linux: runs the script with the
# given interpreter in this console; the process becomes the interpreter, so its exit code is
# the script's and aborting it stops the script.
# exec_ruby.bat RUBY SCRIPT [ARGS...]
exec "$@"
