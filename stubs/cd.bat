#!/bin/sh
# Stand-in for PrimesG's cd.bat (Windows batch) on Linux: a shell in the project folder with
# ruby's folder on PATH.  cd.bat PROJECT RUBY
cd "$1" || exit 1
PATH="$(dirname "$2"):$PATH"
export PATH
exec cmd /K
