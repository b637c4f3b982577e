@echo off
rem Runs a script in this console: exec_ruby.bat "ruby.exe" "script.rb"
%1 %2
set RESULT=%ERRORLEVEL%
pause
exit %RESULT%
