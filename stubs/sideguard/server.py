#!/usr/bin/env python3
"""Stand-in for the SideGuard upload server that PrimesG talks to (not to be had here).

    python3 stubs/sideguard/server.py PORT [FOLDER]

Listens on 127.0.0.1:PORT. POST /upload.php with a multipart/form-data file (as WebClient.UploadFile
sends it) stores the file in FOLDER and answers with a page longer than 53 characters; a request
without a file gets a short "NG". GET / lists the stored files ("Index of /"); GET /NAME returns one.
"""
import html, os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer

folder = os.path.abspath(sys.argv[2] if len(sys.argv) > 2 else "sideguard_files")


def parse_file(body, content_type):
    """(file name, data) of the first file part of a multipart body, or None."""
    if "boundary=" not in content_type:
        return None
    boundary = b"--" + content_type.split("boundary=", 1)[1].strip().strip('"').encode()
    for part in body.split(boundary)[1:]:
        head, sep, data = part.partition(b"\r\n\r\n")
        if not sep or b"filename=" not in head:
            continue
        name = head.split(b"filename=", 1)[1].split(b"\r\n", 1)[0].strip().strip(b'"').decode("utf-8", "replace")
        name = os.path.basename(name.replace("\\", "/"))
        if name:
            return name, data[:-2] if data.endswith(b"\r\n") else data
    return None


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, text, kind="text/html; charset=utf-8"):
        data = text.encode("utf-8") if isinstance(text, str) else text
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        upload = parse_file(body, self.headers.get("Content-Type", "")) if self.path == "/upload.php" else None
        if upload is None:
            return self.answer(200, "NG")
        name, data = upload
        with open(os.path.join(folder, name), "wb") as f:
            f.write(data)
        self.answer(200, "<html><body><p>SideGuard: %s has been uploaded (%d bytes).</p></body></html>"
                    % (html.escape(name), len(data)))

    def do_GET(self):
        name = os.path.basename(self.path.lstrip("/"))
        if name:
            path = os.path.join(folder, name)
            if not os.path.isfile(path):
                return self.answer(404, "Not found")
            with open(path, "rb") as f:
                return self.answer(200, f.read(), "application/octet-stream")
        items = "".join('<li><a href="%s">%s</a></li>' % (html.escape(n), html.escape(n)) for n in sorted(os.listdir(folder)))
        self.answer(200, "<html><body><h1>Index of /</h1><ul>%s</ul></body></html>" % items)


if __name__ == "__main__":
    os.makedirs(folder, exist_ok=True)
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
