@echo off
rem cd.bat PROJECT RUBY: a command prompt in the project folder with ruby's folder on PATH.
cd /d %1
set PATH=%~dp2;%PATH%
cmd /K
